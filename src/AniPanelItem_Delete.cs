/*
 * Close button for the animation panel; iType chooses how much to reset. Type 0 hides the panel
 * and the selected AR actor, and type 1 only hides the panel.
 */
using UnityEngine;

public class AniPanelItem_Delete : MonoBehaviour
{
    public int iType;

    public void OnClick()
    {
        if (iType == 0)
        {
            AniPanel.Instance.Hide();
            ARController.ms_inst.HideSelectActor();

            // The balloon text is cleared only when a character item was selected. The static
            // selection is emptied so the next pick starts with nothing selected.
            if (CharMenuItem.m_OldItem != null)
            {
                CharMenuItem.m_OldItem.DeSelect();
                CharMenuItem.m_OldItem = null;

                if( null != SingletonMono<TopMenu>.Instance )
                {
                    SingletonMono<TopMenu>.Instance.SetBalloonText(null);
                }
            }
        }
        else if( iType == 1 )
        {
            AniPanel.Instance.Hide();

            if (CharMenuItem.m_OldItem != null)
            {
                CharMenuItem.m_OldItem.DeSelect();
                CharMenuItem.m_OldItem = null;

                if( null != SingletonMono<TopMenu>.Instance )
                {
                    SingletonMono<TopMenu>.Instance.SetBalloonText( null );
                }
            }
        }
    }
    
}
