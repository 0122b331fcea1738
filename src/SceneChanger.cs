/*
 * Changes scenes in two steps through a loading scene. ChangeScene stores the target in a static
 * and loads the scene named Empty. SceneChanger there clears cached resources, passes the elapsed
 * time to the bar, and loads the target after at least one frame and one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SceneChanger : MonoBehaviour
{
    public static bool      g_bSceneReserve = false;
    public static string    g_strNextScene = string.Empty;

    public CommonBar  bar;
    private int m_iUpdateCount = 0;
    private TimeHelper m_kTimer;

    // Use this for initialization
    IEnumerator Start()
    {
        m_kTimer = new TimeHelper(true, true);

        ResourceManager.Clear();

        yield return Resources.UnloadUnusedAssets();
        
    }

    void Update()
    {
        float fElapesed = m_kTimer.GetElapsedTime();
        if (null != bar)
        {
            bar.SetPercent(fElapesed);
        }

        // The first Update only counts; from the second Update on, the target loads once the timer
        // passes 1 s.
        if (m_iUpdateCount >= 1)
        {
            float fDelay = 1.0f;
            if (fElapesed < fDelay)
            {
                return;
            }

            UnityEngine.SceneManagement.SceneManager.LoadScene(g_strNextScene);
        }

        ++m_iUpdateCount;
    }

    public static void ChangeScene( string strScene )
    {
        if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals( strScene ) )
        {
            return;
        }
       
        g_strNextScene = strScene;
        
        UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
    }

}
