/*
 * A wall-clock stopwatch on DateTime.Now that gives seconds since construction or the last Reset.
 */
using UnityEngine;


public class TimeHelperDate
{
	private System.DateTime m_dateStart;

    private bool m_bStop;
	
	public TimeHelperDate(bool bReset = true)
	{
        m_dateStart = System.DateTime.Now;

        if (bReset == true) {
			Reset ();
		}
	}

	public void Reset()
	{
        m_dateStart = System.DateTime.Now;
	}
	
	public float GetElapsedTime()
	{
        // Milliseconds divided by 1000 give fractional seconds, so 1500 ms reads as 1.5.
        return (float)(System.DateTime.Now - m_dateStart).TotalMilliseconds / 1000.0f;
	}

	public int GetElapsedTimeToSecond()
	{
        // Truncated to whole seconds.
        return (int)((System.DateTime.Now - m_dateStart).TotalSeconds);
    }

    public void Resume()
    {
        m_bStop = false;
    }

    public void Stop()
    {
        m_bStop = true;
    }
	
	public bool IsStopped()
	{
		return m_bStop;
    }

	public TimeHelperDate Clone() {
		// Passing false skips the extra reset; the start time is copied as it is.
		TimeHelperDate kNewTimeHelper = new TimeHelperDate (false);

        kNewTimeHelper.m_dateStart = m_dateStart;
        kNewTimeHelper.m_bStop = m_bStop;
		
		return kNewTimeHelper;
	}
}
