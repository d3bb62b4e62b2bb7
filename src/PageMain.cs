/*
 * Main hub page. On wake it registers itself as the static instance, spawns a background
 * animation, wires the play button to the map page and subscribes the active-point counter to
 * player updates. It then draws the activity bar and picks which pack button to show. Its Show
 * methods open other pages exclusively through UiMgr. HideMe undoes what Awake created: it
 * destroys the spawned background and drops the subscription.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageMain : Page
{
    public Button GameBtn;
    public GameObject BgAni;
    public NumShower NumActiveRate;
    public BarFiller activeBar;

    public RectTransform boxTransform;
    public Sprite openBox;

    public GameObject[] packBtns;

    private Transform bgObj;

    private static PageMain me;
    public static PageMain Me
    {
        get
        {
            return me;
        }
    }

    public override PageTypes PageEnum
    {
        get
        {
            return PageTypes.Main;
        }
    }

    void Awake()
    {
        InitMe();
        me = this;
        bgObj = Instantiate(BgAni).transform;
        bgObj.localPosition = Vector3.zero;
        // The listener clears itself before switching to the map page, so a second tap during the
        // transition cannot start the switch twice.
        GameBtn.onClick.AddListener(delegate { GameBtn.onClick.RemoveAllListeners(); GameMgr.Me.ToMapPage(); });
        PlayerInfo.Me.ActPtUpdate += NumActiveRate.SetNewValue;
        RefreshActive();
        RefreshPackBtn();
    }

    public void GetPacks(bool isFirst)
    {
        if (isFirst)
        {
            UiMgr.Me.ShowPage(PageTypes.FPacks, PageShiftType.AddExclusive);
        }
        else
        {
            UiMgr.Me.ShowPage(PageTypes.BPacks, PageShiftType.AddExclusive);
        }
    }

    public void RefreshPackBtn()
    {
        // Exactly one of the two pack buttons is visible: index 0 until the first packs are
        // bought, and index 1 after.
        if (PlayerInfo.Me.isBuyFirstPacks)
        {
            packBtns[0].SetActive(false);
            packBtns[1].SetActive(true);
        }
        else
        {
            packBtns[0].SetActive(true);
            packBtns[1].SetActive(false);
        }
    }

    public void RefreshActive()
    {
        NumActiveRate.SetValue(PlayerInfo.Me.livenessList[0], 100);
        // An empty bar is drawn at 0.01 rather than 0, and a full one at 0.999 (100 - 0.1 = 99.9,
        // times 0.01). A value of 45 maps to 0.45, and any value above 100 also falls to the last
        // branch.
        if (PlayerInfo.Me.livenessList[0] == 0)
        {
            activeBar.SetTo(0.01f);
        }
        else if (PlayerInfo.Me.livenessList[0] == 100)
        {
            activeBar.SetTo((PlayerInfo.Me.livenessList[0]-0.1f)*0.01f);
        }
        else {
            activeBar.SetTo(PlayerInfo.Me.livenessList[0] * 0.01f);
        }

        // Once activity reaches 100 while livenessList[6] is still 0, the box starts pulsing. When
        // livenessList[6] becomes 1, the open sprite is swapped in, the pulse stops, and the box
        // goes back to unit scale at 160 by 160.
        if (PlayerInfo.Me.livenessList[0] >= 100 && PlayerInfo.Me.livenessList[6] == 0)
        {
            StartCoroutine(EffectAni());
        }

        if (PlayerInfo.Me.livenessList[6] == 1)
        {
            boxTransform.GetComponent<Image>().sprite = openBox;
            StopAllCoroutines();
            boxTransform.localScale = Vector3.one;
            boxTransform.sizeDelta = new Vector2(160, 160);
        }
    }

    /// <summary>
    /// Endless ping-pong pulse: elapsed time times 2, modulo 2, is folded back once it passes 1, so
    /// each second the scale goes from 1 to 1.3 and back. At 0.75 s the value 1.5 folds to 0.5,
    /// giving a scale of 1.15.
    /// </summary>
    private IEnumerator EffectAni()
    {
        float myTime = 0;
        float useTime = Time.time;
        float speed = 2;
        while (true)
        {
            myTime = speed * (Time.time - useTime) % 2;
            if (myTime > 1)
            {
                myTime = 2 - myTime;
            }
            boxTransform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.3f, 1.3f, 1), myTime);
            yield return null;
        }
    }

    public override void RefreshMe()
    {
        //process up guide code
        if (PageGuide.Me && PageGuide.Me.StepDone(GuideStep.GuideEnhanceChara))
        {
            GameMgr.Me.ShowGuide(GuideStep.GuideSelectWeapon);
        }
        // The select-weapon guide follows once the enhance guide is done. The enhance guide is
        // requested only when the GuideScenario call returns true.
        if (GameMgr.Me.ShowGuide(GuideStep.GuideScenario))
        {
            GameMgr.Me.ShowGuide(GuideStep.GuideEnhanceChara);
        }
    }

    public override void HideMe()
    {
        Destroy(bgObj.gameObject);
        // Removing the handler here stops player updates from reaching the counter of a page that
        // is being hidden.
        PlayerInfo.Me.ActPtUpdate -= NumActiveRate.SetNewValue;
        base.HideMe();
    }

    void Update()
    {
        SizeUpdate();
    }

    public void OnBtnDown()
    {
        Debug.Log("Btn down!!!");
    }

    public void ShowEquip()
    {
        UiMgr.Me.ShowPage(PageTypes.Equip, PageShiftType.AddExclusive);
    }

    public void ShowShop()
    {
        UiMgr.Me.ShowPage(PageTypes.Shop, PageShiftType.AddExclusive);
    }

    public void ShowChara()
    {
        UiMgr.Me.ShowPage(PageTypes.Chara, PageShiftType.AddExclusive);
    }
    public void ShowSetup()
    {
        UiMgr.Me.ShowPage(PageTypes.Setup, PageShiftType.AddExclusive);
    }

    public void ShowActive()
    {
        UiMgr.Me.ShowPage(PageTypes.Active, PageShiftType.AddExclusive);
    }

}
