/*
 * Shows and hides a child-lock panel by scaling its image over showTime seconds, and keeps a
 * single instance alive across scene loads. ShowChiren picks one of three localized hint terms at
 * random, stores the matching shape and scene on Childsuo, and sets IsShow. CloseChiren shrinks
 * the panel to zero and resets curTim on ReventIndulgeSystemControl when that instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class WindowsController : MonoBehaviour
{
    
    public const float showTime = 0.3f;
    public Image chidren;//儿童锁
    public Text lockTs;//提示

    public static WindowsController Instance;

    public bool IsShow = false;
    public void Awake()
    {
        // A second copy destroys its own GameObject, so Instance keeps pointing at the first one
        // created.
        if (Instance)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        else
        {
            GameObject.DontDestroyOnLoad(this);

            Instance = this;
        }
    }

    public void ShowChiren(){
        // Integer Range excludes the max, so shape is 0, 1 or 2 and every case sets Childsuo.gra.
        int shape = Random.Range(0, 3);
        switch (shape)
        {
            case 1:
                lockTs.GetComponent<Localize>().SetTerm("ertongsuo_tishi3");
                Childsuo.gra = Graph.Circle;
                break;
            case 2:
                lockTs.GetComponent<Localize>().SetTerm("ertongsuo_tishi2");
                Childsuo.gra = Graph.Square;
                break;
            case 0:
                lockTs.GetComponent<Localize>().SetTerm("ertongsuo_tishi1");
                Childsuo.gra = Graph.Triangle;
                break;
        }
        Childsuo.whichScence = WhichScence.chirenLock;
        chidren.rectTransform.DOScale(new Vector2(1.5f,1.5f),showTime);
        IsShow = true;
    }

    public void CloseChiren(){
        chidren.rectTransform.DOScale(Vector2.zero,showTime);
        IsShow = false;
        if(ReventIndulgeSystemControl.Instance != null){
            ReventIndulgeSystemControl.Instance.curTim = 0;
        }
    }
}
