/*
 * Keeps one persistent timer that shows the child lock window after 1200 seconds of play and
 * closes it once it has been open 180 seconds. The first instance to start becomes Instance and
 * survives scene loads. WindowsController.Instance must exist while Update runs, and
 * RsetPopViewTime restarts the open-window countdown.
 */
using UnityEngine;

/// <summary>
/// 防止儿童沉迷管理器 
/// </summary>
public class ReventIndulgeSystemControl : MonoBehaviour {
#region 静态字段
    /// <summary>
    /// 全局静态单利
    /// </summary>
    public static ReventIndulgeSystemControl Instance =null;
    /// <summary>
    /// 强制重置计时器最大时间
    /// </summary>
    public const float ReventIndulgeMaxTime = 1200;
    /// <summary>
    /// 环境弹出窗口最大时间
    /// </summary>
    public const float PopViewMaxTime = 180;
    /// <summary>
    /// 初始化次数
    /// </summary>
    public static int InitTimes;
#endregion

#region Public局部字段
    /// <summary> 
    /// 当前计时
    /// </summary>
    public float curTim =0f;
#endregion
    

	// Use this for initialization
	void Start () {
        if (InitTimes == 1)
        {
            // Once an instance has registered, later copies remove only this component, not their
            // GameObject.
            Destroy(this);   
        }
        else if (Instance == null)
        {
            Instance = this;
            // DontDestroyOnLoad keeps the component's GameObject across scene loads.
            DontDestroyOnLoad(Instance);
            InitTimes++;
        }
        

	}

    public void RsetPopViewTime()
    {
        if (Instance!=null)
        {
            if (WindowsController.Instance.IsShow)
            {
                curTim = 0;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {

        if (Instance!=null)
        {
            if (WindowsController.Instance.IsShow)
            {
                if (curTim >= PopViewMaxTime)
                {
                        // curTim is not reset here, so after the window closes, counting continues
                        // from about 180 toward 1200.
                        WindowsController.Instance.CloseChiren();
                }
                else
                {
                    curTim += Time.deltaTime;
                }

            }  
                else if (curTim >= ReventIndulgeMaxTime)
                {
                     curTim = 0f;
                     WindowsController.Instance.ShowChiren();
                }
                else
                {
                   curTim += Time.deltaTime;
                }
        
        }
	}
}
