// Replacement of NGUI: a text label.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public Color effectColor = new Color(0f, 0f, 0f, 1f);
}
