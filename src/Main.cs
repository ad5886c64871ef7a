/*
 * Runs the AR scene. It maps the active scene name to a SceneType, takes image-tracking events
 * from MyArInterface and, in card mode, queues the animals under a tracked marker. A per-frame
 * coroutine then activates the queued animals one at a time, delayTime seconds apart, up to
 * animalCountMax. The active and waiting lists and CurrentAnimal are the shared state. Found,
 * lost, touch-hit and reset events change that state, and each change of CurrentAnimal moves the
 * floor collider, starts the spoken introduction and updates vehicle sound. Off-card mode hands a
 * tracked animal straight to MyOffcard instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EasyAR;
using DG.Tweening;

public class Main : MonoBehaviour
{
    /// <summary>
    /// This is static so other classes can read the scene type. Start sets it from the active scene
    /// name.
    /// </summary>
    public static SceneType sceneType = SceneType.land;

    //激活的动物
    List<MyAnimal> listAnimalActived = new List<MyAnimal>();
    //要激活的动物
    List<MyAnimal> listAnimalWaitForActive = new List<MyAnimal>();
    /// <summary>
    /// A negative value means the activation timer is idle. Zero or more means seconds are being
    /// counted toward the next activation.
    /// </summary>
    [SerializeField] float timeForActiveAnimal = -1;
    [SerializeField] float delayTime = 2;

    [SerializeField] int animalCountMax = 5;

    public static Main Instance { get; private set; }

    [SerializeField]
    public Camera camAR;
    [SerializeField]
    Collider colliderPlaneFloor;

    public bool IsOffcard { get { return MyOffcard.Instance.IsOffcard; } }

    public MyAnimal CurrentAnimal { get; private set; }

    /// <summary>
    /// Any unrecognised scene name is logged as an error and returns unknow.
    /// </summary>
    public static SceneType SceneNameToType(string sceneName)
    {
        var type = SceneType.unknow;
        if (sceneName == "Ar_land")
        {
            type = SceneType.land;
        }
        else if (sceneName == "Ar_ocean")
        {
            type = SceneType.ocean;
        }
        else if (sceneName == "Ar_sky")
        {
            type = SceneType.sky;
        }
        else if (sceneName == "Ar_vehicles")
        {
            type = SceneType.vehicles;
        }
        else
        {
            Debug.LogError("error scene name in main : " + sceneName);
        }
        return type;
    }
    /// <summary>
    /// An unmapped type returns an empty string.
    /// </summary>
    public static string SceneTypeToName(SceneType type)
    {
        var sceneName = string.Empty;
        if (type == SceneType.land)
        {
            sceneName = "Ar_land";
        }
        else if (type == SceneType.ocean)
        {
            sceneName = "Ar_ocean";
        }
        else if (type == SceneType.sky)
        {
            sceneName = "Ar_sky";
        }
        else if (type == SceneType.vehicles)
        {
            sceneName = "Ar_vehicles";
        }
        return sceneName;
    }


    private void Awake()
    {
        Instance = this;
    }


    // Use this for initialization
    void Start()
    {
        // This keeps the screen from dimming while the user is tracking cards.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        sceneType = SceneType.unknow;

        string sceneName = SceneManager.GetActiveScene().name;
        sceneType = SceneNameToType(sceneName);

        timeForActiveAnimal = -1;
        StartCoroutine(ActiveAnimal());
    }
    /// <summary>
    /// Ticks once per frame for the life of the scene. While the timer runs and at least delayTime
    /// has passed, it moves the head of the waiting queue to the active list and makes that animal
    /// current.
    /// </summary>
    IEnumerator ActiveAnimal()
    {
        while (true)
        {
            yield return 0;
            if (timeForActiveAnimal >= 0)
            {
                timeForActiveAnimal += Time.deltaTime;
                if (timeForActiveAnimal >= delayTime)
                {
                    // When the queue is empty the timer goes idle. When the cap is reached the
                    // timer is left as it is, so activation is retried every frame until an animal
                    // is removed.
                    if (listAnimalWaitForActive.Count == 0)
                    {
                        timeForActiveAnimal = -1;
                        continue;
                    }
                    else if (listAnimalActived.Count >= animalCountMax)
                    {
                        continue;
                    }
                    MyAnimal animal = listAnimalWaitForActive[0];
                    animal.gameObject.SetActive(true);
                    listAnimalWaitForActive.Remove(animal);
                    listAnimalActived.Add(animal);

                    // The previous current animal is told it has lost focus before being replaced,
                    // so its introduction stops.
                    if (CurrentAnimal != null)
                    {
                        //如果当前动物存在
                        OnLostCurrentAnimal(CurrentAnimal);
                    }
                    //设置当前动物

                    CurrentAnimal = animal;

                    InitAnimalTranform(animal);
                    OnBecomeCurrentAnimal();
                    AR_UI.Instance.OnAnimalFound();
                    // Resetting to 0 rather than -1 means the next queued animal waits a full
                    // delayTime. For example, with delayTime 2, animals from one card appear at t,
                    // t+2, t+4 and so on.
                    timeForActiveAnimal = 0;
                    MyParticleMgr.Instance.ShowSpawnEffect(CurrentAnimal.transformParent);
                }
            }
        }
    }

    /// <summary>
    /// Off card, the animal and its move controller are zeroed relative to their parents, and a
    /// fixed scale is chosen by scene type: land 50, sky and ocean 75, vehicles 1. On card, the
    /// animal applies its own transform for the scene.
    /// </summary>
    public void InitAnimalTranform(MyAnimal animal)
    {
        if (IsOffcard)
        {
            animal.transform.localPosition = Vector3.zero;
            animal.transform.localRotation = Quaternion.identity;
            var moveCtl = animal.GetComponentInChildren<MoveCtlBase>(true);
            moveCtl.transform.localPosition = Vector3.zero;
            moveCtl.transform.localRotation = Quaternion.identity;
            moveCtl.transform.localScale = Vector3.one;

            switch (sceneType)
            {
                case SceneType.land:
                    animal.transform.localScale = Vector3.one * 50;
                    break;
                case SceneType.sky:
                    animal.transform.localScale = Vector3.one * 50 * 1.5f;
                    break;
                case SceneType.ocean:
                    animal.transform.localScale = Vector3.one * 50 * 1.5f;
                    break;
                case SceneType.vehicles:
                    animal.transform.localScale = Vector3.one * 1.0f;
                    break;
                default:
                    break;
            }
        }
        else
        {
            animal.InitTransform(sceneType);
        }
    }

    /// <summary>
    /// This is a coroutine. Tracking is stopped, two frames pass, and then tracking restarts, so
    /// every target can be reported found again.
    /// </summary>
    public IEnumerator ResetTracker()
    {
        if (IsOffcard)
        {
            Reset();
        }
        if (Sound_vehicles.Instance != null)
        {
            Sound_vehicles.Instance.PlayLoop(false, null);
        }

        MyArInterface.Instance.StopTracking();
        yield return null;
        yield return null;
        MyArInterface.Instance.StartTracking();
        yield break;
    }

    /// <summary>
    /// Hides every active and waiting animal and its marker, then clears both lists. The activation
    /// timer is not changed; if it is still running, it goes idle the next time it reaches
    /// delayTime and finds the queue empty.
    /// </summary>
    public void Reset()
    {
        if (CurrentAnimal != null)
        {
            CurrentAnimal.StopIntroduce();
            CurrentAnimal = null;
        }

        for (int i = 0; i < listAnimalActived.Count; i++)
        {
            listAnimalActived[i].goMarker.SetActive(false);
            listAnimalActived[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < listAnimalWaitForActive.Count; i++)
        {
            listAnimalWaitForActive[i].goMarker.SetActive(false);
            listAnimalWaitForActive[i].gameObject.SetActive(false);
        }

        listAnimalActived.Clear();
        listAnimalWaitForActive.Clear();

        AR_UI.Instance.SetBtns(false);

        MyOffcard.Instance.OnResetTracker();
    }

    /// <summary>
    /// The action is chosen by the layer name of the object that was hit. Layers other than floor
    /// and animal are ignored.
    /// </summary>
    public void OnHit(RaycastHit hitInfo)
    {
        int layer = hitInfo.transform.gameObject.layer;
        var layerName = LayerMask.LayerToName(layer);


        switch (layerName)
        {
            case "floor":
                HitFloor(hitInfo);
                break;
            case "animal":
                HitAnimal(hitInfo);
                break;
            default:
                break;
        }
    }

    //识别卡识别到了图片
    public void OnTrackingFound(GameObject goMarker, string name)
    {
        // Nothing is tracked until the current AR scene is activated; instead the activation
        // dialog is shown.
        print("OnTrackingFound:" + name + " time " + Time.time);
        if (!ActivateUtils.IsCurrentARSceneIsActivate())
        {
            GetComponent<ActivedMgr>().ShowActivateDialog();
            return;
        }

        if (MyOffcard.Instance.IsOffcard)
        {
            // In off-card mode only the first found card is used until CurrentAnimal is cleared,
            // for example by Reset.
            if (CurrentAnimal != null)
            {
                return;
            }

            CurrentAnimal = goMarker.GetComponentInChildren<MyAnimal>(true);
            MyOffcard.Instance.OnTrackingFound(CurrentAnimal);
        }
        else
        {
            goMarker.gameObject.SetActive(true);


            // Inactive children are included because queued animals stay inactive until the
            // coroutine activates them.
            MyAnimal[] animals = goMarker.GetComponentsInChildren<MyAnimal>(true);
            for (int i = 0; i < animals.Length; i++)
            {
                listAnimalWaitForActive.Add(animals[i]);
            }
            // If the timer is idle, starting it at delayTime makes the first animal appear on the
            // next frame instead of after a delay.
            if (timeForActiveAnimal < 0)
            {
                timeForActiveAnimal = delayTime;
            }
        }
    }
    //识别卡识别图片丢失
    public void OnTrackingLost(GameObject goMarker, string name)
    {
        print("OnTrackingLost:" + name + Time.time);

        // A lost event is ignored before activation or in off-card mode, matching the found
        // handler, which did nothing to the lists in those cases.
        if (!ActivateUtils.IsCurrentARSceneIsActivate())
        {
            return;
        }

        if (MyOffcard.Instance.IsOffcard)
        {
            return;
        }
        goMarker.SetActive(false);
        MyAnimal[] animals = goMarker.GetComponentsInChildren<MyAnimal>(true);

        // Each animal under the lost marker is removed from whichever list holds it. Losing the
        // current animal clears CurrentAnimal.
        foreach (var animal in animals)
        {
            if (listAnimalWaitForActive.Contains(animal))
            {
                animal.gameObject.SetActive(false);
                listAnimalWaitForActive.Remove(animal);
            }
            else if (listAnimalActived.Contains(animal))
            {
                animal.gameObject.SetActive(false);
                listAnimalActived.Remove(animal);

                if (animal == CurrentAnimal)
                {
                    OnLostCurrentAnimal(CurrentAnimal);
                    CurrentAnimal = null;
                }
            }
            else
            {
                Debug.Log("could not find animal: " + animal.transform.name);
            }
        }

        // When the current animal was lost, the oldest remaining active animal becomes current.
        if (CurrentAnimal == null && listAnimalActived.Count > 0)
        {
            CurrentAnimal = listAnimalActived[0];
            OnBecomeCurrentAnimal();
        }

        AR_UI.Instance.OnAnimalLost();

    }

    public void OnBtnSwitchCam()
    {
        Reset();
    }

    //击中了地板，动物移动
    void HitFloor(RaycastHit hitInfo)
    {
        // CurrentAnimal must be set here. The old move is stopped first, and a new move starts
        // only when the animation controller agrees to play a move animation; idle is played on
        // arrival.
        var moveCtl = CurrentAnimal.MoveControlBase;

        var animCtl = CurrentAnimal.AnimCtlBase;
        var animal = CurrentAnimal;

        moveCtl.StopMove();
        if (animCtl.CheckAndPlayMoveAnim())
        {

            moveCtl.MoveToTarget(hitInfo.point, () => { animCtl.PlayIdleAnim(); });

            MyParticleMgr.Instance.ShowHitCircle(1.5f, hitInfo.point, animal.transform.parent);
        }
    }

    //击中了动物
    void HitAnimal(RaycastHit hitInfo)
    {
        //check animal
        MyAnimal animal = hitInfo.transform.GetComponentInParent<MyAnimal>();
        // When no MyAnimal is found upward from the hit object, the search starts again from its
        // grandparent.
        if (animal == null)
        {
            animal = hitInfo.transform.parent.parent.GetComponentInParent<MyAnimal>();
        }

        // Touching a different animal makes it current before the touch reaction is applied.
        if (CurrentAnimal != animal)
        {
            OnLostCurrentAnimal(CurrentAnimal);
            CurrentAnimal = animal;
            OnBecomeCurrentAnimal();
        }

        // A touch is ignored while a special animation plays, so it is not interrupted.
        if (!CurrentAnimal.AnimCtlBase.IsPlayingSpecialAnim())
        {
            CurrentAnimal.MoveControlBase.StopMove();
            CurrentAnimal.AnimCtlBase.OnHitAnimal();
        }
    }

    /// <summary>
    /// 当前动物改变时调用
    /// </summary>
    public void OnBecomeCurrentAnimal()
    {
        // The floor collider follows the off-card camera's parent in off-card mode and the
        // animal's parent otherwise, so floor hits land in that space.
        var trsParent = IsOffcard ? MyOffcard.Instance.camOffCard.transform.parent : CurrentAnimal.transformParent;
        SetFloor(trsParent);

        CurrentAnimal.SetSoundIntroduceDelay();
        MyFingerGestureCtr.Instance.SetCurrentScale();

        if (Sound_vehicles.Instance != null)
        {
            Sound_vehicles.Instance.PlayLoop(true, CurrentAnimal);
        }
    }

    void OnLostCurrentAnimal(MyAnimal animal)
    {
        animal.StopIntroduce();

        print("OnLostCurrentAnimal");

        // Loop sound is stopped only in the vehicles scene, which is assumed to have a
        // Sound_vehicles instance.
        if (Main.sceneType == SceneType.vehicles)
        {
            Sound_vehicles.Instance.PlayLoop(false, null);
        }

    }

    void SetFloor(Transform trsParent)
    {
        // After being re-parented, the floor is zeroed locally so it lies exactly on the new
        // parent's origin and plane.
        colliderPlaneFloor.transform.parent = trsParent;
        colliderPlaneFloor.transform.localPosition = Vector3.zero;
        colliderPlaneFloor.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// MyAnimState calls this on each animator state entry. Only the "start" state acts: it plays
    /// the start voice when the current animal's first child has an AnimatorCtl_vehicles.
    /// </summary>
    public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("idle1"))
        {
        }

        if (stateInfo.IsName("play2"))
        {
        }

        if (stateInfo.IsName("move3"))
        {
        }


        if (stateInfo.IsName("start"))
        {
            var ac = CurrentAnimal.transform.GetChild(0).GetComponent<AnimatorCtl_vehicles>();
            if (ac != null)
            {
                ac.PlayStartVoice();
            }
        }
    }

}
