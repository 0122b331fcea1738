/*
 * Singleton helper for a label: when Init succeeds, Awake finds the child named Label and shows a
 * fixed StringManager string, and SetLabelText replaces that text later.
 */
using UnityEngine;

public class ARBaloonHelper : SingletonMono<ARBaloonHelper>
{
    void Awake( )
    {
        if( !Init() )
        {
            return;
        }

        m_kLabel = transform.Find("Label").GetComponent<UILabel>();
        SetLabelText(StringManager.GetString(20200040L));
    }

    UILabel m_kLabel;

    public void SetLabelText( string strCaption )
    {
        if( null != m_kLabel )
        {
            m_kLabel.text = strCaption;
        }
    }

}
