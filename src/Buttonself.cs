/*
 * Caches the object's Image in Awake and routes each click of its Button to ChangeSelf.
 */
using UnityEngine;
using UnityEngine.UI;

public class Buttonself : MonoBehaviour {

	private bool IsOpen;

	private Image mask;

	private void Awake()
	{
		//图片
		mask = GetComponent<Image>();
		//添加点击事件
		GetComponent<Button>().onClick.AddListener(delegate () {
			ChangeSelf();

		});
	}

	private void Start () {
	
	}

	private void Update () {
	
	}

	private void ChangeSelf()
	{

	}
}
