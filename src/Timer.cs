/*
 * Calls a delegate on a repeating Unity invoke, first after time seconds and then every repeatRate
 * seconds (1 and 1 by default). Each call passes the real seconds since the previous tick, or
 * since StartTimer.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public delegate void TimeTickDel(float time);

    private float m_lastInterval;
    private GameObject m_Obj;

    public TimeTickDel TickDelegate { get; set; }

    public void StartTimer(GameObject Obj,TimeTickDel del)
    {
        StartTimer(Obj,del, 1.0f, 1.0f);
    }


    public void StartTimer(GameObject Obj, TimeTickDel del, float time, float repeatRate)
    {
        m_Obj = Obj;
        m_lastInterval = Time.realtimeSinceStartup;
        TickDelegate = del;
        InvokeRepeating("OnTimeElapse", time, repeatRate);
    }


    private void OnTimeElapse()
    {
        // While Obj is inactive, ticks are skipped and the last time is kept, so the next active
        // tick gets the whole gap. For example, after four skipped 1-second ticks, the next tick
        // receives 5 seconds.
        if (m_Obj.activeInHierarchy)
        {
            float currTime = Time.realtimeSinceStartup;
            float timeInterv = currTime - m_lastInterval;
            m_lastInterval = currTime;
            if (TickDelegate != null)
            {
                TickDelegate(timeInterv);
            }
        }
    }

	public void StopTimer(){
		CancelInvoke("OnTimeElapse");
	}

    void OnDestroy()
    {
        StopTimer();
    }
}
