/*
 * Builds a scrolling row of item icons for one item type, tracks the selected icon and fills in
 * its name, description and cost. Each item ID is itype * 1000 + index. That ID is used both for
 * database lookups and for the player's item counts. SetupItemType must run before Select,
 * UpdateSelectItem or UnlockSelected, because those index iconList and use nowShowType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCtr : MonoBehaviour {

    /// <summary>
    /// Width of one slot. Icon i sits at x = 120 + i * 240, so five icons need a 1200-wide root.
    /// </summary>
    public const int ItemIconSize = 240;

    public RectTransform iconRoot;
    public Text name;
    public Text desc;
    public Text costNum;
    public GameObject ActBtn;
    public Image resIcon;
    public ScrollRect rectScroll;
    public RectTransform select;

    int cost = 0;
    string itemName;
    int nowIndex = 0;
    int nowShowType = 1;
    List<GameObject> iconList = new List<GameObject>();
    public List<int> wpIDList = new List<int>();
    //默认资源图标
    Vector3 defaultCostNumPos = new Vector3(334, 100, 0);
    int defaultCostNumFontSize = 160;
    Vector3 defaultCostIconPos = new Vector3(50, -173, 0);
    Vector2 defaultCostIconSize = new Vector2(77.046f, 78.446f);
    //处理道具资源图标
    Vector3 changeCostNumPos = new Vector3(334, 0, 0);
    int changeCostNumFontSize = 180;
    Vector3 changeCostIconPos = new Vector3(50, -270, 0);
    Vector2 changeCostIconSize = new Vector2(120, 120);

    public int Cost { get { return cost; } }
    public string ItemName { get { return itemName; } }
    public int NowIndex { get { return nowIndex; } }
    /// <summary>
    /// Adds the button's local offset to this object's local position, then lifts the result by 80.
    /// </summary>
    public Vector3 InfoShowPos {
        get { return ActBtn.transform.localPosition + transform.localPosition + new Vector3(0, 80, 0); }
    }

    public void SetupItemType(int itype) {
        // Destroys the previous type's icons before building the new row.
        for (int i = 0; i < iconList.Count; i++) {
            Destroy(iconList[i]);
        }
        iconList.Clear();
        iconList = new List<GameObject>();
        GameObject go;
        int count;
        nowShowType = itype;
        count = PlayerInfo.Me.GetDBItemCount(itype);
        iconRoot.sizeDelta = new Vector2(ItemIconSize * count, 250);
        for (int i = 0; i < count; i++) {
            go = Instantiate(ResPool.Me.ItemIconObj);
            iconList.Add(go);
            var icn = go.GetComponent<ItemIcon>();
            icn.InitMe(iconRoot, PageShop.Me, i, itype * 1000 + i, false);
            icn.SetCount(0);
            // For item types above 2, only the first four icons get SetCostOff with their index.
            if (i < 4 && itype > 2) {
                icn.SetCostOff(i);
            }
            icn.Pos = new Vector3(120 + i * ItemIconSize, 0, 0);
            icn.ImageSize = 0.95f;
        }

        // Moves the selection frame to the last sibling so it draws above the icons created just
        // before.
        select.SetAsLastSibling();

        // Selects the first item and stops and rewinds the scroll, so each type opens at its
        // start.
        Select(0);
        rectScroll.velocity = Vector2.zero;
        iconRoot.localPosition = new Vector3(0, 0, 0);
    }

    public void UpdateSelectItem() {
        var itemIcn = iconList[nowIndex].GetComponent<ItemIcon>();
        itemIcn.SetCount(PlayerInfo.Me.GetItemCt(nowShowType * 1000 + nowIndex));
    }

    public void UnlockSelected() {
        iconList[nowIndex].GetComponent<ItemIcon>().LockImg.SetActive(false);
    }

    public void Select(int index) {
        nowIndex = index;
        select.localPosition = new Vector3(120 + index * ItemIconSize, 0, 0);
        resIcon.gameObject.SetActive(true);
        ActBtn.SetActive(true);
        int idNum = nowShowType * 1000 + index;//商品编号
        name.text = DataTransfer.ODB.GetItemName(idNum);
        // Turns the literal two-character sequence backslash-n from the data into real line
        // breaks.
        desc.text = DataTransfer.ODB.GetItemDesc(idNum).Replace("\\n", "\n");
        // Column 2 holds the cost resource type and column 1 holds the cost amount.
        int rType = DataTransfer.ODB.GetItemData(idNum, 2);//消耗资源类型
        cost = DataTransfer.ODB.GetItemData(idNum, 1);
        // Type 4 items get a larger cost number placed lower; every other type gets the default
        // layout.
        if (idNum / 1000 == 4) { //道具类
            costNum.rectTransform.localPosition = changeCostNumPos;
            costNum.fontSize = changeCostNumFontSize;
        } else {
            costNum.rectTransform.localPosition = defaultCostNumPos;
            costNum.fontSize = defaultCostNumFontSize;
        }
        costNum.text = cost.ToString();
        // Types 0 to 2 choose their icon by index, and type 2 also gets the larger icon layout.
        // Any other type shows ResIcons[1] and keeps the position and size from the previous
        // selection.
        if (rType < 3) {
            resIcon.sprite = ResPool.Me.ResIcons[rType];
            if (rType == 2) {
                resIcon.rectTransform.localPosition = changeCostIconPos;
                resIcon.rectTransform.sizeDelta = changeCostIconSize;
            } else {
                resIcon.rectTransform.localPosition = defaultCostIconPos;
                resIcon.rectTransform.sizeDelta = defaultCostIconSize;
            }
        } else {
            resIcon.sprite = ResPool.Me.ResIcons[1];
        }
    }
}
