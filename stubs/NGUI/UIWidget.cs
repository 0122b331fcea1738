// Replacement of NGUI: the base widget with a size, colour and corners in world space.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public int depth;
    public Color color = new Color(1f, 1f, 1f, 1f);

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public void Update()
    {
    }

    // Corners in NGUI order: bottom-left, top-left, top-right, bottom-right; the pivot is the centre.
    public Vector3[] worldCorners
    {
        get
        {
            float sx = 1f, sy = 1f;
            for (Transform t = transform; t != null; t = t.parent)
            {
                sx *= t.localScale.x;
                sy *= t.localScale.y;
            }
            Vector3 p = transform.position;
            float hw = width * 0.5f * sx, hh = height * 0.5f * sy;
            return new Vector3[]
            {
                new Vector3(p.x - hw, p.y - hh, p.z),
                new Vector3(p.x - hw, p.y + hh, p.z),
                new Vector3(p.x + hw, p.y + hh, p.z),
                new Vector3(p.x + hw, p.y - hh, p.z),
            };
        }
    }
}
