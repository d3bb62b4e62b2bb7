/*
 * Pack purchase page. Buy shows the waiting overlay and asks the payment SDK to pay packIndex. The
 * outcome arrives later through the pay events registered in InitMe and removed in OnDestroy, and
 * either one hides the overlay.
 */
using UnityEngine;
using DataTransfer;

public class PagePacks : Page
{
    public ItemInfo[] itemInfo;
    public int price;

    private static PagePacks me;
    public static PagePacks Me
    {
        get { return me; }
    }

    protected override void InitMe()
    {
        me = this;
        base.InitMe();
        EventManager.addEventlistener("PACK_PAY_RESULT", buyResult);
        EventManager.addEventlistener("PACK_PAY_FIAL", buyFailResult);
    }

    void OnDestroy()
    {
        EventManager.removeEvent("PACK_PAY_RESULT", buyResult);
        EventManager.removeEvent("PACK_PAY_FIAL", buyFailResult);
    }

    /// <summary>
    /// 购买
    /// </summary>
    public int packIndex;
    public void Buy()
    {
        UiMgr.Me.ShowWaiting();
        IPASdkRequst.getInstance().pay(packIndex);
    }


    /// <summary>
    /// 购买成功
    /// </summary>
    public void BuyResult()
    {
        UiMgr.Me.HideWaiting();
        CloseMe();
        PlayerInfo.Me.isBuyFirstPacks = true;
        PageMain.Me.RefreshPackBtn();
        for (int i = 0; i < itemInfo.Length; i++)
        {
            PlayerInfo.Me.GainItem(itemInfo[i].itemID, itemInfo[i].itemCt);
        }
    }

    private void buyResult(VEvent e)
    {
        BuyResult();
    }

    private void buyFailResult(VEvent e)
    {
        UiMgr.Me.HideWaiting();
    }
}
