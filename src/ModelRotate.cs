using UnityEngine;

public class ModelRotate : MonoBehaviour
{
    public float speed = 100f;

    public bool local = true;
	
    private bool m_bPlay = true;
	
	
	// Use this for initialization
	void Start () 
    {
		
	
	}

    // Update is called once per frame
    void Update()
    {
        // Turns speed degrees per second about the up axis, around its own axis or the world's per
        // local.
        if (m_bPlay)
            transform.Rotate(Vector3.up * Time.deltaTime * speed, local ? Space.Self : Space.World);
    }

    public void Play()
    {		
        m_bPlay = true;		
    }
    public void Stop()
    {		 
        m_bPlay = false;		
    }
}
