/*
 * Shows localized hints on one target label, either as a single temporary static prompt or as a
 * rotating list of loop prompts. Update moves to the next loop prompt every 10 seconds, but only
 * while no static prompt is held, so a static prompt stays on screen until it is removed.
 * ShowAndClosePrompt runs a coroutine that shows a key for a set time, removes it and then shows
 * the next loop prompt; further calls are ignored while it runs. Awake has to run before any other
 * call, since it creates both lists and sets the static instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class SysPrompt : MonoBehaviour
{
	public I2.Loc.Localize target;
	public string petname;
	List<string> StaticPrompt;  //非强制性提示
	List<string> LoopPrompt;  //轮询提示
    public Text test;
	private SysPrompt(){
		
	}
    private static SysPrompt s_syspro;
	private float timer;
	public static SysPrompt getInstance(){
		return s_syspro;
	}
	
	void Awake() {
		s_syspro = this;
			StaticPrompt = new List<string>();
			LoopPrompt = new List<string>();
		
	}
	
	void Start ()
	{
		// Because the timer starts at 10, the first Update with an empty static list goes past the
		// threshold and shows a loop prompt at once.
		timer=10.0f;
        IsThreadPrompt = false;
	}
	private int PromptListIndex = -1;
    bool IsThreadPrompt;
	// Update is called once per frame
	void Update ()
	{
		if (StaticPrompt.Count == 0) {
			timer += Time.deltaTime;
			if (timer > 10)//间隔10秒
			{	
				timer = 0;
				PlayLoopPrompt();
			}
		}
	}

    public void ShowAndClosePrompt(string key, float waittime)
    {
        if (IsThreadPrompt)
        {
            return;
        }

        StartCoroutine(ThreadShowAndClosePrompt(key, waittime));
	}
	
    IEnumerator ThreadShowAndClosePrompt(string key, float waittime)
    {
        IsThreadPrompt = true;
        getInstance().AddStaticPrompt(key);
        yield return new WaitForSeconds(waittime);
        getInstance().RemoveOneStaticPrompt(key);
        if (LoopPrompt.Count > 0) { target.SetTerm(LoopPrompt[GetPromptListId()], null); }
        IsThreadPrompt = false;
	}

    void OnEnable() {
		ClearStaticPrompt ();
		ClearLoopPrompt ();
		// Deactivation stops a waiting timed prompt before it clears its flag.
		IsThreadPrompt = false;
	}

    public void ResetPetName()
    {
        target.gameObject.GetComponent<Text>().text = target.gameObject.GetComponent<Text>().text.Replace("XXX", petname);
    }

	public void ReSet(){
		ClearStaticPrompt ();
		ClearLoopPrompt ();
	}

	public void ShowNowAndLoop(string key){
		if(!LoopPrompt.Contains(key)){
			LoopPrompt.Add (key);
		}
		target.SetTerm (key);
		// Resetting the timer keeps this prompt on screen for a full 10-second interval before the
		// rotation moves on.
		timer = 0;
	}

	//添加非强制性提示，向StaticPrompt列表中添加提示，每次添加都替换
	public void AddStaticPrompt(string tishikey)
	{
		if(StaticPrompt.Count > 0)
		{
			StaticPrompt.Clear();
		}
		StaticPrompt.Add(tishikey);
		target.SetTerm(StaticPrompt[0]);
		// Replaces the "XXX" placeholder in the label's text with petname.
		target.gameObject.GetComponent<Text>().text = target.gameObject.GetComponent<Text>().text.Replace ("XXX", petname);
	}
	
	public void RemoveOneStaticPrompt(string key)
	{
		if(StaticPrompt.Contains(key))
		{
			StaticPrompt.Remove(key);
		}
	}
	public void RemoveOneLoopPrompt(string key)
	{
		if(LoopPrompt.Contains(key))
		{
			LoopPrompt.Remove(key);
		}
	}
	
	public void ClearStaticPrompt()
	{
		StaticPrompt.Clear();
	}

	//清除LoopPrompt列表
	public void ClearLoopPrompt()
	{
		LoopPrompt.Clear();
	}

	//添加提示语
	public void AddOnePrompt(string tishikey)
	{
		LoopPrompt.Add(tishikey);
	}
	//添加多条同样前缀的提示语
	public void AddMorePrompt(string tishikey, int[] nums)
	{
		foreach(int item in nums){
			LoopPrompt.Add(tishikey+item);
		}	
	}

	//播放轮询提示
	void PlayLoopPrompt()
	{
		if(LoopPrompt.Count > 0)
		{
			target.SetTerm(LoopPrompt[GetPromptListId()]);
		}
	}

	int GetPromptListId(){
		// Wraps back to 0 at the end of the list; with 3 items the index runs 0, 1, 2, 0, and
		// because it starts at -1 the first call returns 0.
		if (PromptListIndex + 1 >= LoopPrompt.Count || LoopPrompt.Count == 1) {
			PromptListIndex = 0;
		} else {
			PromptListIndex = PromptListIndex + 1;
		}
		return PromptListIndex;
	}
}
