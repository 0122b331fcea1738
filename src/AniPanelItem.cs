/*
 * One animation button on the panel. ChangeType builds the sprite name from a prefix for the actor
 * type and an action word for this slot's iIndex, and OnClick makes that actor play the slot's
 * action. The type stored by ChangeType is also the actor looked up on click, so ChangeType has to
 * run before a click can reach an actor. After any click, the plane is hidden and the top menu
 * balloon text is cleared.
 */
using UnityEngine;

public class AniPanelItem : MonoBehaviour
{
    int    m_iType;
    public int    iIndex;
    private UISprite m_sprite;

    string m_strSpriteHeader;
    string m_strPlay;

    void Awake()
    {
        m_sprite = this.GetComponent<UISprite>();
    }

    public void ChangeType( int iType )
    {
        m_iType = iType;

        // A type that matches no branch keeps the prefix from the previous call. On a first call
        // the prefix stays null, and concatenating null yields just the action word.
        if (m_iType == (int)CODE_ACTOR_INDEX.ACTOR_BRADEVIO)
        {
            m_strSpriteHeader = "bradevio_";
        }
        else if (m_iType == (int)CODE_ACTOR_INDEX.ACTOR_PETTY)
        {
            m_strSpriteHeader = "petty_";
        }
        else if (m_iType == (int)CODE_ACTOR_INDEX.ACTOR_CRONG)
        {
            m_strSpriteHeader = "crong_";
        }
        else if (m_iType == (int)CODE_ACTOR_INDEX.ACTOR_EDDY)
        {
            m_strSpriteHeader = "eddy_";
        }
        else if (m_iType == (int)CODE_ACTOR_INDEX.ACTOR_LOOPY)
        {
            m_strSpriteHeader = "loopy_";
        }
        else if (m_iType == (int)CODE_ACTOR_INDEX.ACTOR_POBY)
        {
            m_strSpriteHeader = "poby_";
        }


        // iIndex 0 to 3 picks the action word. For example, index 1 with the ACTOR_POBY type gives
        // "poby_love".
        if (iIndex == 0)
        {
            m_strPlay = "dance";
        }
        else if (iIndex == 1)
        {
            m_strPlay = "love";
        }
        else if (iIndex == 2)
        {
            m_strPlay = "angry";
        }
        else if (iIndex == 3)
        {
            m_strPlay = "happy";
        }

        m_sprite.spriteName = m_strSpriteHeader + m_strPlay;
    }

    public void OnClick()
    {
        Actor actor = ActorManager.GetActor(m_iType);
        if (actor != null)
        {
            // An inactive actor gets no animation, but the plane and balloon below are still
            // reset.
            if (actor.gameObject.activeSelf)
            {
                if (iIndex == 0)
                {
                    actor.ClearCurrentAniState(true);
                    actor.DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_DANCE);
                }
                else if (iIndex == 1)
                {
                    actor.ClearCurrentAniState(true);
                    actor.DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_LOVE);
                }
                else if (iIndex == 2)
                {
                    actor.ClearCurrentAniState(true);
                    actor.DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_ANGRY);
                }
                else if (iIndex == 3)
                {
                    actor.ClearCurrentAniState(true);
                    actor.DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_HAPPY);
                }
            }
        }

        GlobalConstant.ShowPlane(false);
        if( null != SingletonMono<TopMenu>.Instance )
        {
            SingletonMono<TopMenu>.Instance.SetBalloonText(null);
        }
    }
}
