// Stand-in for the cloud speech recognition plugin: what the microphone "heard" is queued by the host or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud
{
}

namespace FrostweepGames.Plugins.GoogleCloud.SpeechRecognition
{
    public class SpeechRecognitionAlternative
    {
        public string transcript;
        public double confidence;
    }

    public class SpeechRecognitionResult
    {
        public SpeechRecognitionAlternative[] alternatives;
    }

    public class RecognitionResponse
    {
        public SpeechRecognitionResult[] results;
    }

    public class OperationResponse
    {
        public string name;
        public bool done;
    }

    public class GCSpeechRecognition : MonoBehaviour
    {
        public static readonly Queue<string> HeardPhrases = new Queue<string>();
        static long ms_requestIndex;

        public static GCSpeechRecognition Instance { get; private set; }

        public event Action<RecognitionResponse, long> RecognitionSuccessEvent;
        public event Action<string, long> NetworkRequestFailedEvent;
        public event Action<OperationResponse, long> LongRecognitionSuccessEvent;

        public bool IsRecording { get; private set; }

        static GCSpeechRecognition()
        {
            PlayerLoop.OnReset += () => HeardPhrases.Clear();
        }

        // Stand-in only: the phrase the microphone hears at the next recording.
        public static void Hear(string phrase)
        {
            HeardPhrases.Enqueue(phrase);
        }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if ((object)Instance == this)
                Instance = null;
        }

        /// <summary>
        /// No microphone is opened and the voice detection flag is ignored; the real plugin starts
        /// capturing audio here.
        /// </summary>
        public void StartRecord(bool isEnabledVoiceDetection = false)
        {
            IsRecording = true;
        }

        public void StopRecord()
        {
            if (!IsRecording)
                return;
            IsRecording = false;
            long index = ++ms_requestIndex;
            // No audio is sent to the cloud service: the next queued phrase becomes the result
            // with full confidence, and an empty queue is reported as a failed request.
            string phrase = HeardPhrases.Count > 0 ? HeardPhrases.Dequeue() : null;
            PlayerLoop.Post(() =>
            {
                if (phrase == null)
                {
                    if (NetworkRequestFailedEvent != null)
                        NetworkRequestFailedEvent("stand-in: nothing was heard", index);
                    return;
                }
                RecognitionResponse response = new RecognitionResponse
                {
                    results = new[] { new SpeechRecognitionResult { alternatives = new[] { new SpeechRecognitionAlternative { transcript = phrase, confidence = 1.0 } } } }
                };
                if (RecognitionSuccessEvent != null)
                    RecognitionSuccessEvent(response, index);
            });
        }
    }
}
