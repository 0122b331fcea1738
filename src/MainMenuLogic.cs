/*
 * Main menu startup: it applies the screen sleep timeout, starts bundle setup and music, then logs
 * in. When the social user is authenticated, it sends the game server login. For Google users not
 * yet signed in to Firebase, it then waits for a Play Games ID token and signs in to Firebase Auth
 * with it. When the user is not authenticated, a chosen social type sends the player back to the
 * Logo scene, while the default type logs in to the server without social sign-in.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Firebase.Extensions;

public class MainMenuLogic : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start( )
	{
        if (false == ServiceManager.ms_bUseAutoOff)
        {
            UnityEngine.Screen.sleepTimeout = ServiceManager.g_iSceenTimeOut;
        }

        // Started as its own coroutine, so bundle setup runs alongside the rest of Start instead
        // of delaying the login.
        StartCoroutine(BundleManager.instance.Initialize());

        SingletonMonoDontDestroy<SoundManager>.Instance.PlayBGM("bgm01", true );        // 아가야배경음악 재생

        if (Social.localUser.authenticated )
        {
            // 게임 서버 로그인
            SingletonMono<CommonWebPacketProcess>.Instance.Send_Packet_Login();

            if (Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase == false)
            {
                if (Singleton<RecvGlobalData>.Instance.g_eLoginSocialType == eSocialDefine.Social_Google)
                {
                    string idToken = PlayGamesPlatform.Instance.GetIdToken();

                    // An empty token is fetched again every 0.1 s, with no limit, until Play Games
                    // returns a non-empty one.
                    if ( string.IsNullOrEmpty(idToken) )
                    {
                        yield return new WaitForSeconds(0.1f);

                        while (true)
                        {
                            if (!string.IsNullOrEmpty(idToken))
                            {
                                Debug.Log("coGoogleLoginAfter : Token break");
                                break;
                            }

                            yield return new WaitForSeconds(0.1f);

                            idToken = PlayGamesPlatform.Instance.GetIdToken();
                        }
                    }

                    Firebase.Auth.FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
                    // The access token argument is null, so only the ID token is used as the
                    // credential.
                    Firebase.Auth.Credential credential = Firebase.Auth.GoogleAuthProvider.GetCredential(idToken, null);
                    // The continuation runs on the main thread; it only sets a flag, and only when
                    // the task succeeded.
                    auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread((task) =>
                    {
                        if (!task.IsCanceled && !task.IsFaulted && task.IsCompleted)
                        {
                            Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase = true;
                        }
                    });
                }
            }

            yield return null;
        }
        else
        {
            // Comparing with default(eSocialDefine) tells a chosen social type apart from the
            // enum's zero value.
            if ( Singleton<RecvGlobalData>.Instance.g_eLoginSocialType != default(eSocialDefine) )
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Logo");
            }
            else
            {
                if( null != SingletonMono<CommonWebPacketProcess>.Instance )
                {
                    SingletonMono<CommonWebPacketProcess>.Instance.Send_Packet_Login( );
                }
            }
            yield return null;
        }

        
    }
    
    public void ClickBanner()
    {
        if ((null != ServiceManager.ms_strBannerURL ) && (0 < ServiceManager.ms_strBannerURL.Length))
        {
            Application.OpenURL(ServiceManager.ms_strBannerURL);
        }
    }


}
