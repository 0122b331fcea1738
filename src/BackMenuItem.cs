/*
 * Background menu entry that keeps one selection across all entries through the static m_OldItem,
 * and also drops any character selection. Start waits a frame and then auto-clicks entry 0. In the
 * second AR world mode, clicking the background that is already chosen toggles it off and hides
 * the scale panel. Otherwise the click records the index and shows the plane and the scale slider.
 */
using UnityEngine;
using System.Collections;

public class BackMenuItem : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and reset to null by any instance's Awake or OnDestroy.
    /// </summary>
    public static BackMenuItem m_OldItem = null;

    public int itemIndex;
    private UISprite m_Icon;
    private Transform m_trSelect;

    private void OnDestroy()
    {
        m_OldItem = null;
    }

    void Awake()
    {
        m_OldItem = null;
        m_Icon = GetComponent<UISprite>();
        m_trSelect = transform.Find("Select");
        if( null != m_trSelect )
        {
            m_trSelect.gameObject.SetActive(false);
        }
    }

    IEnumerator Start()
    {
        // Waiting until the end of the frame lets the items' Awake calls reset m_OldItem before
        // entry 0 selects itself.
        yield return new WaitForEndOfFrame();
        if (itemIndex == 0)
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        if (m_OldItem != null)
        {
            m_OldItem.DeSelect();
        }

        if (CharMenuItem.m_OldItem != null)
        {
            CharMenuItem.m_OldItem.DeSelect();
            CharMenuItem.m_OldItem = null;
        }

        if (m_trSelect != null)
        {
            m_trSelect.gameObject.SetActive(true);
        }

        if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_1)
        {
            ARController.ms_iChoiseActor = -1;
        }
        else if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_2)
        {
            // The toggle-off path returns before the assignment at the end, so m_OldItem stays
            // null afterwards.
            if (ARController_Toy_Base.ms_iChoiseBack == itemIndex)
            {
                if (m_OldItem != null)
                {
                    m_OldItem.DeSelect();
                    m_OldItem = null;
                }

                ARController_Toy_Base.ms_iChoiseBack = -1;
                ScalePanel.Instance.Hide();
                return;
            }
            else
            {
                ARController_Toy_Base.ms_iChoiseBack = itemIndex;
                GlobalConstant.ShowPlane(true);

                if( null != CommonButtonHandler.Instance )
                {
                    CommonButtonHandler.Instance.ShowScaleSlide();
                }
            }
        }

        m_OldItem = this;
    }

    public void DeSelect()
    {
        if (m_trSelect != null)
        {
            m_trSelect.gameObject.SetActive(false);

            GlobalConstant.ShowPlane(false);
        }
    }
}
