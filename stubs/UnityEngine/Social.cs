// Stand-in for the Unity engine: the platform sign-in (Social.localUser) that answers on a later frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; internal set; }
            public string id => authenticated ? "local-user" : "0";
            public string userName => authenticated ? "Local User" : "";
            public void Authenticate(Action<bool> callback) => Authenticate((ok, msg) => callback?.Invoke(ok));
            public void Authenticate(Action<bool, string> callback)
            {
                // Answers two frames' posts later, as the device's sign-in would.
                PlayerLoop.Post(() => PlayerLoop.Post(() =>
                {
                    authenticated = !StandInRefuse;
                    Debug.Log("Sign-in " + (authenticated ? "ok: " + id : "refused"));
                    callback?.Invoke(authenticated, authenticated ? null : "Authentication refused");
                }));
            }
        }

        static LocalUser s_User = new LocalUser();

        static Social() { PlayerLoop.OnReset += () => { s_User = new LocalUser(); StandInRefuse = false; Active = null; }; }

        // Stand-in: when true, sign-in requests are refused.
        public static bool StandInRefuse { get; set; }

        // Stand-in: signs the local user out (what a platform's SignOut does).
        public static void StandInSignOut() { s_User.authenticated = false; }

        public static ILocalUser localUser => Active != null && Active.localUser != null ? Active.localUser : s_User;
        public static ISocialPlatform Active { get; set; }
    }
}
