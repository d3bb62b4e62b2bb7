/*
 * Builds the level-info panel for the player's current map node: stars from the saved score,
 * required versus current attack, the level description, and a row of item icons with selection
 * circles. Selecting an icon toggles entries in parallel check and circle arrays, keeps items 1000
 * and 1001 mutually exclusive, and pushes the picked item IDs to the player's stage items so the
 * attack value refreshes. The play buttons are rebound whenever action points change. Fight spends
 * the picked items and Mop spends an action point.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TalroDor;

public class PageLevelInfo: Page, IPageSelectIcon {

	[HideInInspector]
	public int[] itemPicked;

	override public PageTypes PageEnum
	{
		get{
			return PageTypes.LevelInfo;
		}
	}

	static PageLevelInfo me;
	static public PageLevelInfo Me
	{
		get{
			return me;
		}
	}
	public GameObject[] Stars;
	
	public Text ReqAtkTxt;
	int reqAtkValueNum;
	public Text ReqAtkValue;
	
	public Text NowAtkTxt;
	public Text NowAtkValue;
	
	public Text LevelDesc;

	public RectTransform itemRoot;

	public Button startLevelBtn;
	public Button mopLevelBtn;

	protected override void InitMe()
	{
		base.InitMe();
		me = this;

		int LevelID, LevelPos;
		DataTransfer.ODB.GetStagePassSetting(PlayerInfo.Me.PosNode.LevelID, out LevelID, out reqAtkValueNum, out LevelPos);

		int2 score = PlayerInfo.Me.GetLevelScore(PlayerInfo.Me.PosNode.LevelID);
		// All three stars are cleared first, then the first score.Y are lit. A score of 2 or more
		// also shows mopLevelBtn.
		for(int i = 0 ; i < 3 ; i ++)
		{
			Stars[i].SetActive(false);
		}
		for(int i = 0 ; i < score.Y ; i ++)
		{
			Stars[i].SetActive(true);
		}
		if(score.Y >= 2)
		{
			mopLevelBtn.gameObject.SetActive(true);
		}

		Dictionary<int, int> itemList = PlayerInfo.Me.GetItemList(1);
		samePropsIndex = FindSamePropsIndex(itemList);
		
		int slotIndex = 0;
		itemCheckList = new bool[itemList.Count];
		circleList = new CircleShow[itemList.Count];

		if(itemList.Count > 4)
		{
			// Widens the content to fit the icons, so 5 items give 5*220+33 = 1133 units.
			itemRoot.sizeDelta = new Vector2(itemList.Count * 220 + 33, itemRoot.sizeDelta.y);
		}
		foreach(KeyValuePair<int,int> kv in itemList)
		{
			ItemIcon iconTemp = Instantiate(ResPool.Me.ItemIconObj).GetComponent<ItemIcon>();
			
			iconTemp.InitMe(itemRoot, Me, slotIndex, kv.Key, false);
			
			// The slot index also indexes itemCheckList and circleList, so these stay aligned
			// with the dictionary order.
			iconTemp.Pos = new Vector3(126.5f + slotIndex * 220, 0, 0);

			itemCheckList[slotIndex] = false;

			iconTemp.ImageSize = 0.85f;
			
			iconTemp.SetCount(PlayerInfo.Me.GetItemCt(kv.Key));
			iconTemp.SetName(DataTransfer.ODB.GetItemName(kv.Key));

			CircleShow circle = Instantiate(ResPool.Me.CirclePickObj).GetComponent<CircleShow>();
			circle.transform.SetParent(iconTemp.transform);
			circle.transform.localPosition = Vector3.zero;
			circle.transform.localScale = Vector3.one;
			circle.HideCircle();
			circleList[slotIndex] = circle;

			slotIndex++;
		}
		
		
		LevelDesc.text = StrRes.LevelDesc[LevelID];
		
		ReqAtkValue.text = reqAtkValueNum.ToString();
		
		UpdateAtkValue();

		UpdatePlayBtns(PlayerInfo.Me.ActionPt);
		// Subscribed here and removed in HideMe, so the buttons follow action-point changes only
		// while the page exists.
		PlayerInfo.Me.ActPtUpdate += UpdatePlayBtns;
		
		if(GameMgr.Me.ShowGuide(GuideStep.GuideGoLevel))
		{
			GameMgr.Me.ShowGuide(GuideStep.GuideSelectWeapon);
		}

	}

	void UpdateAtkValue()
	{

		NowAtkValue.text = PlayerInfo.Me.NowAtkValue.ToString();
		if(PlayerInfo.Me.NowAtkValue == reqAtkValueNum)
		{
			NowAtkValue.color = Color.black;
			
		}
		else if(PlayerInfo.Me.NowAtkValue < reqAtkValueNum)
		{
			NowAtkValue.color = GD.RedText;
			
		}else
		{
			NowAtkValue.color = GD.GreenText;
			
		}
	}

	public void UpdatePlayBtns(int v)
	{
		startLevelBtn.onClick.RemoveAllListeners();
		mopLevelBtn.onClick.RemoveAllListeners();

		// With fewer than 1 action point, both buttons only show a red message for 1.5 seconds.
		// Listeners are cleared first so that repeated updates don't stack.
		if(v < 1)
		{
			startLevelBtn.onClick.AddListener(()=>{
				UiMgr.Me.ShowInfo(
					"我需要休息一会",
					Color.red,
					startLevelBtn.transform.localPosition,
					1.5f);
			});
			mopLevelBtn.onClick.AddListener(()=>{
				UiMgr.Me.ShowInfo(
					"我需要休息一会",
					Color.red,
					mopLevelBtn.transform.localPosition,
					1.5f);
			});
		}
		else
		{
			startLevelBtn.onClick.AddListener(Fight);
			mopLevelBtn.onClick.AddListener(Mop);

		}
	}


	List<int> samePropsIndex;

	/// <summary>
	/// Counts positions in dictionary order and stops at the first key of 2000 or more. For keys
	/// 1000, 1500, 1001 the result is [0, 2].
	/// </summary>
	List<int> FindSamePropsIndex(Dictionary<int, int> itemList)
	{
		List<int> indexes = new List<int>();
		int i = 0;
		foreach(int itemID in itemList.Keys)
		{
			if(itemID >= 2000)
				break;

			if( itemID == 1000 || itemID == 1001)
			{
				indexes.Add(i);
			}	
			
			i++;
		}
		indexes.TrimExcess();
		return indexes;
	}

	bool[] itemCheckList;

	CircleShow[] circleList;

	bool AnyBtnAni()
	{

		for(int i = 0 ; i < circleList.Length ; i++)
		{
			if(circleList[i].FlagAnimate)
			{
				return true;
			}

		}

		return false;
	}



	public void Select(int index)
	{
		// Ignores clicks while any circle is still animating.
		if(AnyBtnAni())
			return;
		
		
		itemCheckList[index] = !itemCheckList[index];
		
		if(itemCheckList[index])
		{
			circleList[index].ShowCircleAni(0.25f);
			
			// Picking one member of the 1000/1001 group clears the others, so at most one of them
			// stays selected.
			if(samePropsIndex.Contains(index))
			{
				foreach(int v in samePropsIndex)
				{
					if(v != index)
					{
						itemCheckList[v] = false;
						circleList[v].HideCircle();
					}
				}
			}
		}else{
			
			circleList[index].HideCircle();
		}
		
		itemPicked = CheckItemPicked().ToArray();

		PlayerInfo.Me.UseItemInStage(itemPicked);
		
		UpdateAtkValue();
		
		
	}

	override public void HideMe()
	{
		timeHide = 0;
		PlayerInfo.Me.ActPtUpdate -= UpdatePlayBtns;
		sizeAni.TimeEndDo += HideAniEndCall;
		sizeAni.FromToValue(baseSize, new Vector2(baseSize.x, 1), timeHide);
		flagShown = false;
		
		base.HideMe();
		// The page object is destroyed on hide, so InitMe rebuilds the icons the next time the
		// page is shown.
		Destroy(gameObject);
	}



	public void Close()
	{
		// Passing null clears any items that Select applied before leaving.
		PlayerInfo.Me.UseItemInStage(null);
		UiMgr.Me.HideNowPage();
	}

	List<int> CheckItemPicked()
	{
		Dictionary<int, int> itemList = PlayerInfo.Me.GetItemList(1);
		
		List<int> itemPicked = new List<int>();
		
		int i = 0;
		// Relies on GetItemList(1) yielding the same order as during InitMe, because i indexes
		// itemCheckList by position.
		foreach(KeyValuePair<int,int> kv in itemList)
		{
			if(itemCheckList[i])
				itemPicked.Add(kv.Key);
			
			i++;
		}
		
		return itemPicked;
		
	}
	public void Fight()
	{
		PlayerInfo.Me.UseItemInStage(itemPicked);
		
		PageInfoTitle.Me.FlagLock = false;
		
		UiMgr.Me.HideAllPage();
		
		UiMgr.Me.ShowPage(PageTypes.Loading, PageShiftType.Add);
		
		PageLoading.Me.Loading(1);
		PlayerInfo.Me.newNodeList.Remove(PlayerInfo.Me.PosNode.ID);
		
		
		PlayerInfo.Me.LostItem(itemPicked);
		// livenessList[2] counts items used. Crossing 3 adds 10 to livenessList[0]: going from 2
		// to 4 with two picks awards it, while going from 3 to 5 does not.
		int temp = PlayerInfo.Me.livenessList[2];
		PlayerInfo.Me.livenessList[2] += itemPicked.Length;
		if(temp < 3 && PlayerInfo.Me.livenessList[2] >= 3)
		{
			PlayerInfo.Me.livenessList[0] += 10;
		}

	}
	public void Mop()
	{
		UiMgr.Me.ShowPage(PageTypes.MopResult, PageShiftType.AddExclusive);

		// Mop costs one action point here, while Fight leaves ActionPt unchanged.
		PlayerInfo.Me.ActionPt--;
	}
}
