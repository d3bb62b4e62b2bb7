/*
 * Shop page with tabs. Tabs below startTabIndex sell items directly for coins or diamonds through
 * PlayerInfo.BuyItem. The other tabs start an SDK payment, and its success event grants diamonds
 * according to the selected slot. InitMe sets the tab to -1 first so that ShowTab(0) is never
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageShop : Page, IPageSelectIcon
{
    const int startTabIndex = 2;
    public TabBtn[] tabBtnList;
    public GameObject itemIconObj;
    public ShopItemCtr shopCtr;
    public override PageTypes PageEnum
    {
        get
        {
            return PageTypes.Shop;
        }
    }

    int nowTabIndex;

    static private PageShop me;
    public static PageShop Me
    {
        get
        {
            return me;
        }
    }


    protected override void InitMe()
    {
        base.InitMe();
        me = this;
        nowTabIndex = -1;

        ShowTab(0);




        EventManager.addEventlistener("PACK_PAY_RESULT", buyDiamondProcess);
        EventManager.addEventlistener("PACK_PAY_FIAL", buyFailResult);
    }

    void OnDestroy()
    {
        EventManager.removeEvent("PACK_PAY_RESULT", buyDiamondProcess);
        EventManager.removeEvent("PACK_PAY_FIAL", buyFailResult);
    }

    public void ShowTab(int tabIndex)
    {
        // Re-selecting the tab that is already open does nothing.
        if (nowTabIndex == tabIndex)
        {
            return;
        }
        nowTabIndex = tabIndex;

        for (int i = 0; i < tabBtnList.Length; i++)
        {
            if (i == nowTabIndex)
            {
                tabBtnList[nowTabIndex].ShowTab();
            }
            else
            {
                tabBtnList[i].CloseTab();
                // The item type passed on is the tab index plus startTabIndex, so tab 0 loads type
                // 2.
                shopCtr.SetupItemType(tabIndex + startTabIndex);
            }
        }
    }

    public void Select(int index)
    {
        shopCtr.Select(index);
        Debug.Log("select:" + index);
    }

    /// <summary>
    /// 购买物品的过程
    /// </summary>
    public void Buy()
    {
        if (nowTabIndex < startTabIndex)
        {

            // The item id combines type and slot: tab 0, slot 3 gives (0 + 2) * 1000 + 3 = 2003. A
            // result of -1 shows a coin shortage, and any other negative result shows a diamond
            // shortage.
            int result = PlayerInfo.Me.BuyItem((nowTabIndex + startTabIndex) * 1000 + shopCtr.NowIndex);
            if (result < 0)
            {
                if (result == -1)
                {
                    UiMgr.Me.ShowInfo("金币不足", GD.RedText, shopCtr.InfoShowPos, 2);
                }
                else
                {
                    UiMgr.Me.ShowInfo("钻石不足", GD.RedText, shopCtr.InfoShowPos, 2);
                }
            }
            else
            {
                shopCtr.UpdateSelectItem();
            }
        }
        else
        {
            UiMgr.Me.ShowWaiting();
            int payIndex;
            // Slot 4 pays index 1, and other slots pay 6 minus the slot, so slot 0 pays 6 and slot
            // 3 pays 3.
            if (shopCtr.NowIndex == 4)
            {
                payIndex = 1;
            }
            else
            {
                payIndex = 6-shopCtr.NowIndex;
            }
            IPASdkRequst.getInstance().pay(payIndex);
        }

    }

    private int[] priceList = new int[] { 9600, 4800, 2400, 1200, 600 };
    private int[] diamondList = new int[] { 1470, 630, 325, 144, 60 };

    /// <summary>
    /// The diamond amount is read from diamondList at whatever slot is still selected when the
    /// success event arrives.
    /// </summary>
    public void BuyDiamondProcess()
    {
        UiMgr.Me.HideWaiting();
        PlayerInfo.Me.GainItem(10001, diamondList[shopCtr.NowIndex]);
    }

    private void buyDiamondProcess(VEvent e)
    {
        BuyDiamondProcess();
    }

    private void buyFailResult(VEvent e)
    {
        UiMgr.Me.HideWaiting();
    }
}
