/*
 * Weapon page. It lays out one ItemIcon per owned item whose id is from 2000 to 2999, in a row.
 * Clicking an icon passes its index back to Select, which has WeaponShower show that item. The
 * equip button stores the shown id as EquipWeapon and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DataTransfer;

public class PageEquip : Page, IPageSelectIcon {
	static PageEquip me;
	public static PageEquip Me { get { return me; } }
	public RectTransform iconRoot;
	public Button EquipBtn;
	public WeaponShower wShower;
	List<int> ids;

	protected override void InitMe() {
		base.InitMe();
		me = this;
		ids = new List<int>(PlayerInfo.Me.GetItemList(2).Keys);
		for (int i = 0; i < ids.Count; i++) {
			ItemIcon icn = Instantiate(ResPool.Me.ItemIconObj).GetComponent<ItemIcon>();
			icn.InitMe(iconRoot, this, i, ids[i], false);
			icn.SetName(ODB.GetItemName(ids[i]));
			icn.SetCount(PlayerInfo.Me.GetItemCt(ids[i]));
			icn.Pos = new Vector3(120 + i * ShopItemCtr.ItemIconSize, 0, 0);
		}
		EquipBtn.onClick.AddListener(wShower.EquipItem);
		// If the equipped weapon is not in the bag, IndexOf gives -1, which is clamped to the
		// first icon.
		Select(Mathf.Max(0, ids.IndexOf(PlayerInfo.Me.EquipWeapon)));
	}

	public void Select(int index) {
		wShower.ShowWeapon(ids[index]);
	}
}

public class WeaponShower : MonoBehaviour {
	public Text WName;
	public Text WAtk;
	int id;

	public void ShowWeapon(int itemID) {
		id = itemID;
		WName.text = ODB.GetItemName(id);
		// The equipped weapon's column-0 value is swapped out of NowAtkValue: with a total of 30
		// and an equipped value of 8, a weapon worth 12 shows 34.
		WAtk.text = (PlayerInfo.Me.NowAtkValue - ODB.GetItemData(PlayerInfo.Me.EquipWeapon, 0) + ODB.GetItemData(id, 0)).ToString();
	}

	public void EquipItem() {
		PlayerInfo.Me.EquipWeapon = id;
		PlayerInfo.Me.SavePlayer();
	}
}
