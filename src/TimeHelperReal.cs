/*
 * A stopwatch on Time.realtimeSinceStartup, so changes to Time.timeScale do not affect it. Stop
 * freezes the reading, Resume moves the start forward by the stopped span, and SetAddTick adds a
 * fixed number of seconds to every reading.
 */
using UnityEngine;

public class TimeHelperReal : TimeHelperBase
{
    private float m_fStartTick;

    private bool m_bStop;
    private float m_fStopTick;
    private float m_fAddTick;

	private int m_iKey = -1;

    public TimeHelperReal(bool bReset = true)
    {
		if (bReset == true) {
			Reset ();
		}
	}

	public void SetKey(int iKey)
	{
		m_iKey = iKey;
	}

	public int GetKey()
	{
		return m_iKey;
    }

    public void Reset()
    {
		m_fStartTick = Time.realtimeSinceStartup;
	}

    public void Resume()
    {
		if(m_bStop == true)
        {
            // For example, stopped at 10 s and resumed at 14 s, the start moves 4 s later and the
            // reading continues from the stop.
            m_fStartTick += Time.realtimeSinceStartup - m_fStopTick;
		}
		m_bStop = false;
    }

    public void Stop()
    {
		m_bStop = true;
		m_fStopTick = Time.realtimeSinceStartup;
	}

    public float GetElapsedTime()
    {
		// While stopped, the time reached at the stop is returned.
		if (m_bStop == true) {
			return m_fStopTick - m_fStartTick + m_fAddTick;
		}

		return Time.realtimeSinceStartup - m_fStartTick + m_fAddTick;
	}
	
	public int GetElapsedTimeToSecond()
	{
		// Truncates the float reading, added seconds included.
		return (int)GetElapsedTime ();
	}

	public void SetAddTick(float fAddTick)
	{
		m_fAddTick = fAddTick;
    }
	
	public bool IsStopped()
	{
		return m_bStop;
	}

	public TimeHelperReal Clone() {
		// The constructor's reset is overwritten by copying every field.
		TimeHelperReal kNewTimeHelper = new TimeHelperReal (true);
		
		kNewTimeHelper.m_fStartTick = m_fStartTick;
		
		kNewTimeHelper.m_bStop = m_bStop;
		kNewTimeHelper.m_fStopTick = m_fStopTick;
		kNewTimeHelper.m_fAddTick = m_fAddTick;
		
		kNewTimeHelper.m_iKey = m_iKey;
		
		return kNewTimeHelper;
	}
}
