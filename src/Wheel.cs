/*
 * Spins a wheel around local X at m_fSpeed degrees per second and eases its steering angle around
 * Y toward a target. Forward and Backward set the spin sign from speed, so SetSpeed keeps the
 * current direction. TurnLeft and TurnRight move the target 30 degrees from the current angle, and
 * SteerReset aims back at 0.
 */
using UnityEngine;

public class Wheel : MonoBehaviour 
{
	public float speed = 100.0f;
	public bool local = true;

	private float m_fSpeed = 0.0f;
	private float m_fStreer = 0f;
    private float m_fStreerSrc = 0f;
    private float m_fStreerTarget = 0f;
    private float m_fStreerTime = 0f;

    [SerializeField]
    float m_fStreerSpeed = 0.5f;
    
	private float m_fRoll = 0.0f;

	private bool m_bForward = true;
	private bool m_bPlay = true;

	void Start () 
	{
		// Start replaces the inspector speed with 200.
		SetSpeed (200.0f);
	}
	
	void Update () 
	{
		// While stopped, both rolling and steering are frozen.
		if (m_bPlay == false)
		{
			return;
		}

        if (m_fStreer != m_fStreerTarget)
        {
            // With m_fStreerSpeed 0.5 the blend takes 2 seconds to reach the target.
            m_fStreerTime += Time.deltaTime * m_fStreerSpeed;
            if (m_fStreerTime >= 1f)
            {
                m_fStreerTime = 1f;
            }

            // Blends from the angle captured when the turn began, so turning again mid-turn starts
            // from wherever the wheel is.
            m_fStreer = Mathf.Lerp(m_fStreerSrc, m_fStreerTarget, m_fStreerTime);
        }
		
		m_fRoll += (m_fSpeed * Time.deltaTime);
		transform.localRotation = Quaternion.Euler (m_fRoll, m_fStreer, 0.0f);
	}

	public void Play()
	{
		m_bPlay = true;
	}

	public void Stop()
	{
		m_bPlay = false;
	}

	public void SetSpeed(float fSpeed)
	{
		speed = fSpeed;
		if (m_bForward == true)
        {
			Forward();
        }
        else
        {
			Backward();
		}
	}

	public void Forward()
	{
		m_bForward = true;
		m_fSpeed = speed;
	}
	
	public void Backward()
	{
		m_bForward = false;
		m_fSpeed = -speed;
	}

	public void TurnLeft()
	{
        m_fStreerTime = 0f;
        
        m_fStreerSrc = m_fStreer;
        m_fStreerTarget = m_fStreer - 30.0f;
	}

	public void TurnRight()
	{
        m_fStreerTime = 0f;

        m_fStreerSrc = m_fStreer;
		m_fStreerTarget = m_fStreer + 30.0f;
	}

	public void SteerReset()
	{
        m_fStreerTime = 0f;

        m_fStreerSrc = m_fStreer;
        m_fStreerTarget = 0.0f;
	}
}
