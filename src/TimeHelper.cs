/*
 * A stopwatch that keeps two clocks. One is a float start from Time.time (scaled game time) and
 * the other an int start from Environment.TickCount in milliseconds. Reset starts both, and Stop
 * freezes the readings. Resume moves the starts forward by the stopped span so that paused time is
 * not counted. GetElapsedTime and GetElapsedTimeToSecond read the game clock, while
 * GetElapsedTimeInt and GetElapsedTimeFloat read the tick clock, and GetElapsedTimeInt adds
 * m_iAddTick.
 */
using UnityEngine;

public class TimeHelper : TimeHelperBase
{

    public float m_fStartTick = 0;
    public int m_iStartTick = 0;

    public bool m_bStop = false;
    public float m_fStopTick = 0;
    public int m_iStopTick = 0;

    public int m_iAddTick = 0;

	public bool m_bUseGetTime = true;

	public int m_iKey = -1;

	/// <summary>
	/// With bUseGetTime false the float start stays at 0, so float readings count from game start.
	/// </summary>
	public TimeHelper(bool bUseGetTime = true, bool bReset = true)
    {
		m_bUseGetTime = bUseGetTime;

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
		m_iStartTick = System.Environment.TickCount;
		if (m_bUseGetTime == true) {
			m_fStartTick = Time.time;
		}
    }

    public void Resume()
    {
		if(m_bStop == true)
        {
			// For example, stopped at 5000 ms and resumed at 8000 ms, the start moves 3000 ms
			// later.
			m_iStartTick += System.Environment.TickCount - m_iStopTick;

			if (m_bUseGetTime == true) {
				m_fStartTick += Time.time - m_fStopTick;
			}
		}
		m_bStop = false;
    }

    public void Stop()
    {
		m_bStop = true;
		m_iStopTick = System.Environment.TickCount;
		m_fStopTick = Time.time;
	}

    public float GetElapsedTime()
    {
		if (m_bStop == true) {
			return (m_fStopTick - m_fStartTick);
		}

		return Time.time - m_fStartTick;
	}

	public int GetElapsedTimeInt()
	{
		if (System.Environment.TickCount < 0 && m_iStartTick == 0) {
			m_iStartTick = System.Environment.TickCount - 2000;
		}

		if (m_bStop == true) {
			return (m_iStopTick - m_iStartTick + m_iAddTick);
		}

		return System.Environment.TickCount - m_iStartTick + m_iAddTick;
	}
	
	public int GetElapsedTimeToSecond()
	{
		// While stopped this returns 0, not the frozen elapsed time.
		if (m_bStop == true) {
			return 0;
		}

		return (int)(Time.time - m_fStartTick);
	}

	public float GetElapsedTimeFloat()
	{
		if (System.Environment.TickCount < 0 && m_iStartTick == 0) {
			m_iStartTick = System.Environment.TickCount - 2000;
		}

		if (m_bStop == true) {
			return (m_iStopTick - m_iStartTick) / 1000.0f;
		}

		return (System.Environment.TickCount - m_iStartTick) / 1000.0f;
	}

	public void SetAddTick(int iAddTick)
	{
		m_iAddTick = iAddTick;
	}
	
	public bool IsStopped()
	{
		return m_bStop;
	}

	public TimeHelper Clone() {
		// The constructor's reset is overwritten by copying every field.
		TimeHelper kNewTimeHelper = new TimeHelper (true, true);
		
		kNewTimeHelper.m_fStartTick = m_fStartTick;
		kNewTimeHelper.m_iStartTick = m_iStartTick;
		kNewTimeHelper.m_bUseGetTime = m_bUseGetTime;
		
		kNewTimeHelper.m_bStop = m_bStop;
		kNewTimeHelper.m_fStopTick = m_fStopTick;
		kNewTimeHelper.m_iStopTick = m_iStopTick;
		
		kNewTimeHelper.m_iAddTick = m_iAddTick;
		
		kNewTimeHelper.m_iKey = m_iKey;
		
		return kNewTimeHelper;
	}
}
