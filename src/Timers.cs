/*
 * Runs a one-shot countdown: Start_Timer arms it, each frame adds elapsed time, and once the total
 * reaches the limit it disarms, resets and invokes the callback.
 */
using System;
using UnityEngine;

public class Timers : MonoBehaviour
{
    public System.Action action_event;

    private float time;
    bool isTimer;
    float time_Long = 30;


    // Start is called before the first frame update
    void Start()
    {
        
        
        time = 0;
    }

    // Update is called once per frame
    void Update()
    {
        Event_Timer();
    }

    void Event_Timer() {
        if (isTimer)
        {
            // Tested before adding, so the callback fires the frame after the limit is reached.
            if (time >= time_Long) {
                Set_Event();
            }
            else
            {
                time += Time.deltaTime;
            }
        }
    }

    public void Start_Timer(float times, bool timer_is, Action action) {
        time_Long = times;
        isTimer = timer_is;
        action_event = action;
    }

    public void End_Timer() {
        isTimer = false;
        time = 0;
    }
    public void Set_Event()
    {
        // Disarming first lets the callback rearm with Start_Timer.
        End_Timer();
        if (action_event != null)
        {
            action_event();
        }
    }
}
