/*
 * Collects the BackMenuItem components on its direct children in order and hides the second one at
 * start; SetActiveItem shows an item again by its index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ToyPanel : SingletonMono<ToyPanel>
{    
    List<BackMenuItem> m_listItem;

    void Awake()
    {
        base.Awake();

        if (m_listItem == null)
        {
            m_listItem = new List<BackMenuItem>();
        }


        // Children without a BackMenuItem are skipped, so the indices count items, not children.
        for (int i = 0; i < transform.childCount; i++)
        {
            BackMenuItem item = transform.GetChild(i).GetComponent<BackMenuItem>();
            if (item != null)
            {
                m_listItem.Add(item);
            }
        }

        if (m_listItem.Count > 1)
        {
            m_listItem[1].gameObject.SetActive(false);
        }
    }

    public void SetActiveItem(int iIndex)
    {
        // Indices out of range are ignored; this method only shows items and never hides them.
        if (iIndex >= 0 && iIndex < m_listItem.Count)
        {
            m_listItem[iIndex].gameObject.SetActive(true);
        }
    }


}
