// Replacement of NGUI: a texture widget with scrollable UVs.
using UnityEngine;

public class UITexture : UIWidget
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
