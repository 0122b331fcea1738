/*
 * Voice command button that records speech through GCSpeechRecognition for at most three seconds
 * and shows the transcript. OnVoiceButtonClick starts the recording and the tween. Update counts
 * down and calls StopRecord at the limit, and the success handler passes the first transcript to
 * ActorManager.VoiceCommand. Start subscribes to the recognizer's events, and OnDestroy stops any
 * running recording and unsubscribes. m_bVoiceState guards both start and stop, so a repeated call
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using FrostweepGames.Plugins.GoogleCloud.SpeechRecognition;
using FrostweepGames.Plugins.GoogleCloud;

using UnityEngine.Networking;
using System.Text;

public class VoiceUI : MonoBehaviour
{
    /// <summary>
    /// True between a started and a stopped recording; Update and OnDestroy use it to tell whether
    /// a recording is running.
    /// </summary>
    private bool m_bVoiceState = false;
    TweenScale m_twinScale = null;
    UILabel m_labelOutput = null;
    UILabel m_labelCount = null;

    TimeHelper m_kRecordTimer = null;

    /// <summary>
    /// Recording limit in seconds; Update stops the recording once the elapsed time reaches it.
    /// </summary>
    float m_fMaxRecordSec = 3.0f;
    // Use this for initialization
    void Awake()
    {
        m_twinScale = GetComponentInChildren<TweenScale>();
        m_labelOutput = transform.Find("Label").GetComponent<UILabel>();
        m_labelCount = transform.Find("Count").GetComponent<UILabel>();
        m_kRecordTimer = new TimeHelper();
        m_labelCount.text = string.Empty;

        m_labelOutput.text = StringManager.GetString(20200003);
    }

    private void Start()
    {
        if (GCSpeechRecognition.Instance != null)
        {
            GCSpeechRecognition.Instance.RecognitionSuccessEvent += RecognitionSuccessEventHandler;
            GCSpeechRecognition.Instance.NetworkRequestFailedEvent += SpeechRecognizedFailedEventHandler;

            GCSpeechRecognition.Instance.LongRecognitionSuccessEvent += LongRecognitionSuccessEventHandler;

        }
    }

    void OnDestroy()
    {
        if (GCSpeechRecognition.Instance != null)
        {
            if (m_bVoiceState)
            {
                GCSpeechRecognition.Instance.StopRecord();
            }
            GCSpeechRecognition.Instance.RecognitionSuccessEvent -= RecognitionSuccessEventHandler;
            GCSpeechRecognition.Instance.NetworkRequestFailedEvent -= SpeechRecognizedFailedEventHandler;

            GCSpeechRecognition.Instance.LongRecognitionSuccessEvent -= LongRecognitionSuccessEventHandler;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(m_bVoiceState)
        {
            float fElapsed = m_kRecordTimer.GetElapsedTime();
            // Example: after 1.4 seconds, (int)(3.0 - 1.4) = 1 is shown; during the last second
            // the value truncates to 0 and the count label is cleared.
            int iRemainVoice = (int)(m_fMaxRecordSec - fElapsed);
            if(iRemainVoice < 0)
            {
                iRemainVoice = 0;
            }

            if (iRemainVoice > 0)
            {
                m_labelCount.text = iRemainVoice.ToString();
            }
            else
            {
                m_labelCount.text = string.Empty;
            }

            if (fElapsed >= m_fMaxRecordSec)
            {
                StopRecord();
            }
        }
    }

    void SpeechRecognizedFailedEventHandler(string strError, long requestIndex)
    {
        m_labelOutput.text = StringManager.GetString(20200003);
    }

    private void RecognitionSuccessEventHandler(RecognitionResponse kResponse, long requestIndex)
    {
        // Only the first alternative of the first result is shown and sent on as a voice command.
        if (kResponse != null && kResponse.results.Length > 0)
        {
            m_labelOutput.text = kResponse.results[0].alternatives[0].transcript;

            ActorManager.VoiceCommand(m_labelOutput.text);
        }
        else
        {
            m_labelOutput.text = "Speech Recognition succeeded! Words are no detected.";
        }
    }

    void LongRecognitionSuccessEventHandler(OperationResponse operation, long index)
    {
    }

    public void OnVoiceButtonClick()
    {
        if(m_bVoiceState == true)
        {
            return;
        }

        if (GCSpeechRecognition.Instance == null)
        {
            return;
        }

        // The state flag is set before StartRecord, and the timer reset at the end starts the
        // three-second window.
        m_bVoiceState = true;
        m_twinScale.enabled = true;
        m_twinScale.PlayForward();
        if (GCSpeechRecognition.Instance != null)
        { 
            GCSpeechRecognition.Instance.StartRecord();
        }

        m_labelOutput.text = StringManager.GetString(20200004);

        m_kRecordTimer.Reset();
    }

    public void StopRecord()
    {
        if (m_bVoiceState == false)
        {
            return;
        }

        m_bVoiceState = false;
        m_twinScale.enabled = false;

        if (GCSpeechRecognition.Instance != null)
        { 
            GCSpeechRecognition.Instance.StopRecord();
        }

        // This label stays until a success or failure handler replaces it.
        m_labelOutput.text = StringManager.GetString(20200005);
    }
}
