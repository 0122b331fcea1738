// Replacement of NGUI: a panel that groups widgets, with a clip offset for scroll views.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
    public float alpha = 1f;
    public int depth;
}
