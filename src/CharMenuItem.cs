/*
 * Character selection buttons share one static selection, m_OldItem, so at most one item shows its
 * "_sel" sprite. Clicking the selected item again deselects it, hides AniPanel and clears the
 * balloon text; clicking another item first deselects the previous one. In Setup and ARWorld_2
 * modes a click targets the matching actor through ActorController; otherwise it stores the index
 * in ARController, shows the plane and opens AniPanel for that character.
 */
using UnityEngine;

public class CharMenuItem : MonoBehaviour
{
	public static CharMenuItem	m_OldItem = null;

	public int			itemIndex = 0;
	private UISprite	m_Icon;
	private string		m_strOriSpriteName;

    void OnDestroy()
    {
        // Clearing the static on destroy stops a later click from calling DeSelect on a destroyed
        // item.
        m_OldItem = null;
    }

	void Awake()
	{
		m_Icon				= transform.GetComponent<UISprite>();
		m_strOriSpriteName	= m_Icon.spriteName;
	}

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void OnClick()
	{
		if (m_OldItem != null)
		{
			if( m_OldItem == this )
			{
				m_OldItem.DeSelect();
				if( AniPanel.Instance != null )
				{
					AniPanel.Instance.Hide();
				}
				m_OldItem = null;
				if( TopMenu.Instance != null )
				{
					TopMenu.Instance.SetBalloonText(null);
				}
				return;
			}
			else
			{
				m_OldItem.DeSelect();
			}
		}
		m_Icon.spriteName = m_strOriSpriteName + "_sel";

        if (BradevioGameManager.g_eMode == GameMode.GameMode_Setup || BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_2)
        {
            Actor actor = ActorManager.GetActor( itemIndex );
            if( actor != null )
            {
                ActorController.Instance.SetTarget(actor);
            }
        }
        else
        {
            ARController.ms_iChoiseActor = itemIndex;
            GlobalConstant.ShowPlane( true );

            if( AniPanel.Instance != null )
            {
                AniPanel.Instance.ChangeCharacter( itemIndex );
                AniPanel.Instance.Show();
            }
            if( TopMenu.Instance != null )
            {
                TopMenu.Instance.SetBalloonText( StringManager.GetString(20200043) ); // 원하는 곳에 친구를 놓아보세요.
            }

			if (SoundManager.Instance != null)
				SoundManager.Instance.PlayUISound(0);

		}
		m_OldItem = this;
	}

	public void DeSelect()
	{
		m_Icon.spriteName = m_strOriSpriteName;

		GlobalConstant.ShowPlane( false );
		ARController.ms_iChoiseActor = -1;
    }
}
