// Replacement of NGUI: a button; a click (the OnClick message) runs its onClick list.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public string normalSprite;
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (isEnabled)
            EventDelegate.Execute(onClick);
    }
}
