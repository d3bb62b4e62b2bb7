/*
 * Shows gained items one at a time. Callers queue a sprite and a name through AddOne, and a single
 * coroutine empties both queues in step, growing each picture and label from zero scale and
 * holding it for a second. The page's button stays non-interactable while this runs, and HideMe
 * closes the page only when the sprite queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class PageGain : Page
{

	public ItemPic itemPic;
	public Text itemName;


	override public PageTypes PageEnum
	{
		get{
			return PageTypes.Gain;
		}
	}

	static PageGain me;
	static public PageGain Me
	{
		get{
			return me;
		}
	}

	private Queue<Sprite> spList;
	private Queue<string> nameList;
	public GameObject effect;
	bool _isShow;
	public bool showEffect = true;

	protected override void InitMe ()
	{
		base.InitMe ();
		me = this;

		spList = new Queue<Sprite>();
		nameList = new Queue<string>();

		showEffect = true;

		PlayerInfo.Me.SavePlayer();

	}

	public void AddOne(Sprite sp, string name)
	{
		if(showEffect)
		{
			if(!effect.activeSelf)
				effect.SetActive(true);
		}
		else
		{
			if(effect.activeSelf)
				effect.SetActive(false);
		}
		spList.Enqueue(sp);
		nameList.Enqueue(name);
		Show ();
	}

	public void Show()
	{
		StartCoroutine(_Show());
	}
	

	IEnumerator _Show()
	{
		// A second call while a run is active exits here, and the running loop still shows the new
		// item because it keeps dequeuing until the queue is empty.
		if(_isShow)
			yield break;
		_isShow = true;
		Button btn = GetComponent<Button>();
		btn.interactable = false;
		while(true)
		{
			itemPic.Pic.sprite = spList.Dequeue ();
			itemPic.Pic.SetNativeSize();
			itemName.text = nameList.Dequeue();
			itemPic.Pic.transform.localScale = Vector3.zero;
			itemName.transform.localScale = Vector3.zero;

			while(itemName.transform.localScale.x < 1)
			{
				yield return null;
				itemPic.Pic.transform.localScale = Vector3.Lerp(
					itemPic.Pic.transform.localScale,
					Vector3.one,
					0.5f);
				
				itemName.transform.localScale = Vector3.Lerp(
					itemPic.Pic.transform.localScale,
					Vector3.one,
					0.5f);
			}

			yield return new WaitForSeconds(1);

			try{
				// Peek throws on an empty queue, and the catch ends the loop so the button is
				// re-enabled below.
				spList.Peek();
			}catch{
				break;
			}


		}


		btn.interactable = true;
		_isShow = false;

	}


	public override void  HideMe ()
	{
		if(spList.Count == 0){
			base.HideMe ();
			GameMgr.Me.FlagScripting = false;
		}
	}

	
}
