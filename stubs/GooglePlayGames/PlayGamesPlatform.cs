// Stand-in for the Google Play Games sign-in plugin: an ID token once the engine's local user is signed in.
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool IsRequestingIdToken { get; private set; }

        public class Builder
        {
            bool m_idToken;

            public Builder RequestIdToken()
            {
                m_idToken = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingIdToken = m_idToken };
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform ms_instance;
        static PlayGamesClientConfiguration ms_config;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (ms_instance == null)
                    ms_instance = new PlayGamesPlatform();
                return ms_instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            ms_config = config;
            ms_instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled)
                Debug.Log("PlayGamesPlatform activated");
            return Instance;
        }

        /// <summary>
        /// The token is made from the local user's id, whether or not the configuration asked for
        /// one; the real plugin returns a signed token only when requested.
        /// </summary>
        public string GetIdToken()
        {
            if (Social.localUser == null || !Social.localUser.authenticated)
                return null;
            return "stand-in-id-token-" + Social.localUser.id;
        }

        public void SignOut()
        {
            Debug.Log("PlayGamesPlatform sign-out");
            Social.StandInSignOut();
        }
    }
}
