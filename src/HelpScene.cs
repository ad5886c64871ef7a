/*
 * Runs a help-page carousel. The crile image holds one child per page in a GridLayoutGroup, and
 * paging shifts its local x by 1280 per page. index tracks the visible page from 0 to count-1, and
 * the arrow buttons are disabled at the ends. Start centres the strip before any paging, and the
 * back button leaves through the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using I2.Loc;

public class HelpScene : MonoBehaviour
{


		//创建需要的变量
		int index;
		int count;
		float stripWidth;

	public Image crile;
		public Button left;
		public Button right;
		public Button btn_back;
			
	public Image helpGroud;
	public Sprite Iosback;
	public Sprite Andorback;
	public Localize buy;
	void DiffrentHelpBack(){
		helpGroud.sprite = Andorback;
	}

	Vector2 mouseDown = Vector2.zero;
	Vector2 mouseUp = Vector2.zero;
	Vector3 phpotoPostion = Vector3.zero;

	bool isRecord = true;
	LoadArs loadar = LoadArs.HomePage;

		//创建按钮监听事件
		void OnEnable ()
		{
			btn_back.onClick.AddListener (() => {
				Return();
				});

			left.onClick.AddListener (() => {
				Toleft ();
			});
			right.onClick.AddListener (() => {
				ToRight ();
			});

		}


		// Use this for initialization
		void Start ()
		{
		DiffrentHelpBack();
				index = 0;
				left.interactable = false;
				right.interactable = true;
				count = crile.transform.childCount; //求出有多少张图片

				// The strip's full width is the cell width times the page count.
				stripWidth = crile.GetComponent<GridLayoutGroup>().cellSize.x * count;

				//求出需要移动的最长距离

				//判断用于产生轮播效果，移动到图片的中心位置
				if (count % 2 == 1) {
						// For an odd count, count/2 is integer division: 5 pages of 1280 give 6400
						// / 5 * 2 = 2560.
						crile.rectTransform.localPosition = new Vector2 (stripWidth / count * (count / 2), 0);

				} else {
					// For an even count, 4 pages of 1280 give 5120 / 2 - 640 = 1920.
					crile.rectTransform.localPosition = new Vector2 (stripWidth / 2 - stripWidth/count / 2, 0);
				}

		}



		//移动一个图片
		IEnumerator MoveHelp (int x)
		{
				// A positive x moves the strip right to show the previous page. The step is a
				// fixed 1280 and is not read from cellSize.
				crile.rectTransform.localPosition = new Vector2 (crile.rectTransform.localPosition.x + x * 1280 , 0f);
				yield return 0;	
		}


		public void ChangeLoaderH()
	{
		loadar = LoadArs.HomePage;
		// LoadAr.scence carries the target scene name into the LoadAr loading scene.
		LoadAr.scence = "Homepage";
		Application.LoadLevel ("LoadAr");
	}
		public void Return ()
		{
			print ("return");
			// The button is disabled first so repeated taps cannot start more loads.
			btn_back.interactable = false;
			Resources.UnloadUnusedAssets ();
		this.ChangeLoaderH();
		}
		void Stir ()
		{
				//一、获取电脑按下的时候的鼠标坐标		
				if (Event.current.type == EventType.MouseDown && isRecord) {
						// isRecord is never set back to true, so only the first press is recorded;
						// later swipes measure from the previous release point, copied below.
						isRecord = false;  //关闭记录开关
						phpotoPostion = crile.transform.localPosition;
						mouseDown = Event.current.mousePosition;
				}
			
				//二、获取鼠标松开的时候的坐标
				if (Event.current.type == EventType.MouseUp) {
						mouseUp = Event.current.mousePosition;
					
						//三、判断
						if (mouseUp.x - mouseDown.x > 200) {
								index--;
						if(index>=0)
						{
							print (1);
							StartCoroutine (MoveHelp (1));
						}
						else{
						index = 0;
						}
						} else if (mouseDown.x - mouseUp.x > 200) {
								index++;
						if(index<=count-1)
						{
						print (-1);
						StartCoroutine (MoveHelp (-1));
						}
						else{
						index=count-1;
						}
						} else {
						
								StartCoroutine (MoveHelp (0));
						}
						mouseDown = mouseUp;
						print ("mouseUp.x"+mouseUp.x+"mouseDown.x"+ mouseDown.x);
				}
		}

		void Toleft ()
		{
		if (!right.interactable) {
			right.interactable = true;
		}
				StartCoroutine (MoveHelp (1));
				index--;

		if (index <= 0) {
			left.interactable = false;
		}


		}

		void ToRight ()
		{
		if (!left.interactable) {
			left.interactable = true;
		}
				index++;
				StartCoroutine (MoveHelp (-1));

		if (index >= count - 1) {
			right.interactable = false;
		}

		}

}
