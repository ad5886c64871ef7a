/*
 * Connects EasyAR image tracking to the app. Each image target hides itself until it is tracked,
 * shows itself while tracked and reports found and lost events by name through the MyArInterface
 * singleton. The singleton passes them on to Main and lets Main stop and restart the image
 * tracker.
 */
using System;
using UnityEngine;
using EasyAR;


public class MyArInterface : MonoBehaviour
{
    public static MyArInterface Instance;

    public EasyAR.ImageTrackerBehaviour imageTrackerBehaviour;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public void OnTargetFound(GameObject goTarget, string name)
    {
        Main.Instance.OnTrackingFound(goTarget, name);
    }


    public void OnTargetLost(GameObject goTarget, string name)
    {
        Main.Instance.OnTrackingLost(goTarget, name);
    }

    public void StartTracking()
    {
        imageTrackerBehaviour.StartTrack();
    }

    public void StopTracking()
    {
        imageTrackerBehaviour.StopTrack();
    }
}


namespace EasyAR
{
    public class EasyImageTargetBehaviour : ImageTargetBehaviour
    {
        protected override void Awake()
        {
            base.Awake();
            // The handlers are attached in Awake so they are in place before tracking can start.
            TargetFound += OnTargetFound;
            TargetLost += OnTargetLost;
        }

        protected override void Start()
        {
            base.Start();
            // Targets start hidden and are shown only while the tracker reports them found.
            gameObject.SetActive(false);
            // This takes the second segment after splitting on '.' and '/'. For example,
            // "cards/lion.jpg" gives "lion". A path with no separator throws an index exception.
            Name = Path.Split(new Char[] { '.', '/' })[1];
        }

        void OnTargetFound(ImageTargetBaseBehaviour behaviour)
        {
            gameObject.SetActive(true);
            MyArInterface.Instance.OnTargetFound(gameObject, Target.Name);
        }
        void OnTargetLost(ImageTargetBaseBehaviour behaviour)
        {
            gameObject.SetActive(false);
            MyArInterface.Instance.OnTargetLost(gameObject, Target.Name);
        }
    }
}
