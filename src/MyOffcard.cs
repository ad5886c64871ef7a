/*
 * Switches between the AR view and an off-card view that has its own camera. OnBtnOffcard resets
 * Main, flips IsOffcard (false at start) and hides or shows the animal and floor layers on the AR
 * camera, together with the effects camera, which is the AR camera's second child. OnTrackingFound
 * moves a found animal under the off-card camera's parent and remembers its marker, and
 * OnResetTracker puts that animal back and hides it. One animal is held at a time.
 */
using UnityEngine;

public class MyOffcard : MonoBehaviour
{
    public Camera camOffCard;
    Camera camAR, camFX;
    MyAnimal OffcardAnimal; GameObject goMarker;
    public static MyOffcard Instance { get; private set; }
    public bool IsOffcard { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        camAR = Main.Instance.camAR;
        camFX = camAR.transform.GetChild(1).GetComponent<Camera>();
        if (camFX == null)
        {
            Debug.LogError("camFX == null");
        }
    }

    public void OnResetTracker()
    {
        if (OffcardAnimal != null)
        {
            OffcardAnimal.transform.parent = goMarker.transform;
            OffcardAnimal.gameObject.SetActive(false);
            Main.Instance.InitAnimalTranform(OffcardAnimal);
            OffcardAnimal = null;
            goMarker = null;
        }
    }

    public void OnBtnOffcard()
    {
        Main.Instance.Reset();
        IsOffcard = !IsOffcard;
        if (IsOffcard)
        {
            camOffCard.gameObject.SetActive(true);
            // 1 << layer picks that layer's bit, so layer 8 gives 256. Here &= ~ clears the bit so
            // the AR camera stops drawing the layer, and |= below sets it again.
            camAR.cullingMask &= ~(1 << LayerMask.NameToLayer("animal"));
            camAR.cullingMask &= ~(1 << LayerMask.NameToLayer("floor"));
            camFX.gameObject.SetActive(false);
        }
        else
        {
            camOffCard.gameObject.SetActive(false);
            camAR.cullingMask |= (1 << LayerMask.NameToLayer("animal"));
            camAR.cullingMask |= (1 << LayerMask.NameToLayer("floor"));
            camFX.gameObject.SetActive(true);
        }
    }

    public void OnTrackingFound(MyAnimal animal)
    {
        goMarker = animal.goMarker;
        OffcardAnimal = animal;
        animal.transform.parent = camOffCard.transform.parent;
        Main.Instance.InitAnimalTranform(animal);
        animal.gameObject.SetActive(true);
        Main.Instance.OnBecomeCurrentAnimal();
        MyParticleMgr.Instance.ShowSpawnEffect(camOffCard.transform.parent);
        AR_UI.Instance.SetBtns(true);
    }
}
