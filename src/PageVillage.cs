/*
 * Village shop page: one ItemIcon per id in the shop list. Clicking an icon makes Select show the
 * item's name, description and price, and Buy pays through PlayerInfo.BuyItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DataTransfer;

// The village's goods: the ids that the map events put into MapEvent.ShopItemList on arrival.
public class PageVillage : Page, IPageSelectIcon
{
    public RectTransform iconRoot;
    public Text ItemName;
    public Text ItemDesc;
    public Text CostNum;
    public GameObject BuyBtn;

    List<int> ids;
    int nowIndex;

    public override PageTypes PageEnum
    {
        get
        {
            return PageTypes.Village;
        }
    }

    protected override void InitMe()
    {
        base.InitMe();
        // ids is the same list object as ShopItemList, not a copy, so later changes to it show up
        // here.
        ids = MapEvent.Me.ShopItemList;
        for (int i = 0; i < ids.Count; i++)
        {
            ItemIcon icn = Instantiate(ResPool.Me.ItemIconObj).GetComponent<ItemIcon>();
            icn.InitMe(iconRoot, this, i, ids[i], false);
            icn.SetName(ODB.GetItemName(ids[i]));
            icn.Pos = new Vector3(120 + i * ShopItemCtr.ItemIconSize, 0, 0);
        }
        // With no goods nothing is selected, and for the same reason Buy returns early.
        if (ids.Count > 0)
        {
            Select(0);
        }
    }

    public void Select(int index)
    {
        nowIndex = index;
        ItemName.text = ODB.GetItemName(ids[index]);
        // Descriptions hold a literal backslash followed by n, which is turned into a real line
        // break here.
        ItemDesc.text = ODB.GetItemDesc(ids[index]).Replace("\\n", "\n");
        CostNum.text = ODB.GetItemData(ids[index], 1).ToString();
    }

    public void Buy()
    {
        if (ids.Count == 0)
        {
            return;
        }
        // BuyItem gives -1 or -2 when gold or diamonds fall short; otherwise it gives the new
        // count, which this page does not use.
        int result = PlayerInfo.Me.BuyItem(ids[nowIndex]);
        if (result == -1)
        {
            UiMgr.Me.ShowInfo("金币不足", GD.RedText, BuyBtn.transform.localPosition, 2);
        }
        else if (result == -2)
        {
            UiMgr.Me.ShowInfo("钻石不足", GD.RedText, BuyBtn.transform.localPosition, 2);
        }
    }
}
