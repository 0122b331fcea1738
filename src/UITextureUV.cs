/*
 * Scrolls a UITexture's UV rectangle every frame at xspeed and yspeed UV units per second,
 * starting from the rect it had at Awake.
 */
using UnityEngine;

public class UITextureUV : MonoBehaviour
{
    private UITexture m_texture;
    private Rect m_uv;

    void Awake()
    {
        m_texture = GetComponent<UITexture>();
        // A working copy that keeps accumulating and is written back whole each frame.
        m_uv = m_texture.uvRect;
    }

    public float xspeed;
    public float yspeed = 1f;
    // Update is called once per frame
    void Update()
    {
        m_uv.y += yspeed * Time.deltaTime;
        m_uv.x += xspeed * Time.deltaTime;
        m_texture.uvRect = m_uv;
    }
}
