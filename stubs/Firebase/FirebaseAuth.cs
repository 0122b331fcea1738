// Stand-in for the Firebase auth library: signs in at once with any non-empty Google ID token.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public class Credential
    {
        public string IdToken { get; private set; }
        public string AccessToken { get; private set; }

        internal Credential(string idToken, string accessToken)
        {
            IdToken = idToken;
            AccessToken = accessToken;
        }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential(idToken, accessToken);
        }
    }

    public class FirebaseUser
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class FirebaseAuth
    {
        static FirebaseAuth ms_default;

        static FirebaseAuth()
        {
            PlayerLoop.OnReset += () => ms_default = null;
        }

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (ms_default == null)
                    ms_default = new FirebaseAuth();
                return ms_default;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }

        /// <summary>
        /// No server checks the token and the task is already complete when returned; the real call
        /// completes later, after the credential is verified.
        /// </summary>
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.IdToken))
                return Task.FromException<FirebaseUser>(new InvalidOperationException("empty ID token"));
            // The user id is built from the token text, so the same token always gives the same
            // user.
            CurrentUser = new FirebaseUser { UserId = "uid-" + credential.IdToken, DisplayName = "Player" };
            Debug.Log("FirebaseAuth signed in " + CurrentUser.UserId);
            return Task.FromResult(CurrentUser);
        }

        public void SignOut()
        {
            CurrentUser = null;
            Debug.Log("FirebaseAuth signed out");
        }
    }
}

namespace Firebase.Extensions
{
    // Stand-in for the Firebase task extensions: the continuation is handed to the main thread and runs on the next frame.
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            PlayerLoop.BeginWork();
            return task.ContinueWith(t => PlayerLoop.EndWork(() => continuation(t)));
        }
    }
}
