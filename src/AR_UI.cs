/*
 * Runs the AR scene's buttons and tells other scripts whether a press began on a UI collider.
 * Update casts a ray from camUI onto the UI layer at each mouse-down and holds IsUIClick true
 * until mouse-up. The back button returns to Homepage, and the offcard button toggles MyOffcard
 * and swaps its sprite. Found and lost calls enable or disable the animation and video buttons
 * together through SetBtns.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AR_UI : MonoBehaviour
{
    public static AR_UI Instance { get; private set; }

    [SerializeField]
    private Button btnBack;

    [SerializeField]
    private Button btnOffcard;

    [SerializeField]
    private Button btnAnimation;

    [SerializeField]
    private Camera camUI;

    [SerializeField]
    private Sprite sprOffcardFalse, sprOffcardTrue;

    public bool IsUIClick { get; private set; }

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        btnAnimation.interactable = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.DrawLine(camUI.ScreenPointToRay(Input.mousePosition).origin, camUI.ScreenPointToRay(Input.mousePosition).origin + camUI.ScreenPointToRay(Input.mousePosition).direction * 99999, Color.red, 0.5f);
            RaycastHit rayHit;
            // A hit sets the flag and returns, so the mouse-up check below is skipped for that
            // frame; only a later release clears it.
            if (Physics.Raycast(camUI.ScreenPointToRay(Input.mousePosition), out rayHit, 10000, 1 << LayerMask.NameToLayer("UI")))
            {
                IsUIClick = true;
                return;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            IsUIClick = false;
        }
    }

    public void BtnBack()
    {
        Application.LoadLevel("Homepage");
    }

    public void BtnOffcard()
    {
        MyOffcard.Instance.OnBtnOffcard();

        // Read after OnBtnOffcard, so the sprite shows the toggled state.
        btnOffcard.GetComponent<Image>().sprite = MyOffcard.Instance.IsOffcard ? sprOffcardTrue : sprOffcardFalse;
        SetBtns(false);

        if (Main.sceneType == SceneType.vehicles)
        {
            Sound_vehicles.Instance.PlayLoop(false, null);
        }
    }

    public void SetBtns(bool active)
    {
        btnAnimation.interactable = active;
        VideoControll.Instance.SetButtons(active);
    }

    public void BtnAnimation()
    {
        Main.Instance.CurrentAnimal.GetComponentInChildren<AnimCtlBase>().PlayAnimationNext();
    }

    public void SetBackBtn(bool interactable)
    {
        btnBack.interactable = interactable;

    }


    public void OnAnimalFound()
    {
        SetBtns(true);
    }
    public void OnAnimalLost()
    {
        // The buttons stay enabled while another animal is still current.
        if (Main.Instance.CurrentAnimal == null)
        {
            SetBtns(false);
        }
    }
}
