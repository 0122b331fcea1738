// Replacement of the BestHTTP library: the answer to a request.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }

        public HTTPResponse(int statusCode, byte[] data, string message)
        {
            StatusCode = statusCode;
            Data = data ?? new byte[0];
            string prefix = statusCode + " ";
            // Without a message this uses the enum name, such as NotFound, rather than the reason
            // phrase.
            Message = message == null ? ((System.Net.HttpStatusCode)statusCode).ToString() : (message.StartsWith(prefix) ? message.Substring(prefix.Length) : message);
        }

        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }

        public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
    }
}
