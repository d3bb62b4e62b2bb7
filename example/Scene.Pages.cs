/*
 * Builds one page prefab per page type and wires its buttons by name. Pg creates the prefab under
 * the holder, records it in the shared pages array at the page type's index, and adds the page
 * component. Fill then gives the page's empty fields their children. On attaches a Button if the
 * object has none, plus a Wire that names a target component, a public method and an int argument.
 * Button names are chosen so that the click command can find them.
 */
using System.Reflection;
using DataTransfer;
using TalroDor;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	// A button's call set in the inspector (target, method, argument): kept through Instantiate as Unity keeps it.
	public class Wire : MonoBehaviour
	{
		public Component Target;
		public string Method;
		public int Arg;
		/// <summary>
		/// Awake does not run while the object sits under the inactive holder, so the listener is
		/// added to each activated copy and not to the prefab itself.
		/// </summary>
		void Awake() { GetComponent<Button>().onClick.AddListener(Run); }
		void Run()
		{
			// The method is looked up by name on every click, so only a public method with that
			// name matches. A name that matches nothing leaves m null, and the click throws.
			MethodInfo m = Target.GetType().GetMethod(Method);
			ParameterInfo[] ps = m.GetParameters();
			// Arg is converted to the first parameter's type; for example, 1 becomes true for a
			// bool or 1.0 for a float. A method with no parameters gets no arguments.
			m.Invoke(Target, ps.Length == 0 ? null : new[] { System.Convert.ChangeType(Arg, ps[0].ParameterType) });
		}
	}

	/// <summary>
	/// Reuses a Button already on the object, so wiring an existing button adds only a Wire. It
	/// returns the object so callers can rename it, as is done for VillageBuy and ShopBuy.
	/// </summary>
	static GameObject On(GameObject go, Component target, string method, int arg = 0)
	{
		if (!go.GetComponent<Button>()) go.AddComponent<Button>();
		Wire w = go.AddComponent<Wire>();
		w.Target = target; w.Method = method; w.Arg = arg;
		return go;
	}

	/// <summary>
	/// Always creates a new child named name under the page, then wires it to the named method on
	/// that same page.
	/// </summary>
	static GameObject Btn(Component page, string name, string method, int arg = 0)
	{
		return On(Child(page.transform, name), page, method, arg);
	}

	static Text Txt(Transform parent, string name, string s)
	{
		Text t = Child(parent, name).AddComponent<Text>();
		t.text = s;
		return t;
	}

	/// <summary>
	/// The same array as ui.PagePrefabs, indexed by PageTypes value. BuildPages assigns it before
	/// its first Pg call.
	/// </summary>
	static GameObject[] pages;
	static T Pg<T>(PageTypes t) where T : Page
	{
		// The prefab is named after the page type, so PageTypes.Shop makes a prefab named Shop.
		// Calling Pg again with the same type replaces the slot.
		return (pages[(int)t] = Prefab(t.ToString())).AddComponent<T>();
	}

	// One prefab per page type; buttons named for `click NAME`.
	static partial void BuildPages(UiMgr ui, ResPool pool)
	{
		// Sized 19, so every PageTypes value passed to Pg must be below 19.
		pages = ui.PagePrefabs = new GameObject[19];
		Btn(Pg<Page>(PageTypes.Active), "ActiveClose", "CloseMe");
		PageVillage v = Fill(Pg<PageVillage>(PageTypes.Village));
		// Fill created BuyBtn as a child of the page. It is wired in place and renamed VillageBuy
		// for the click command.
		On(v.BuyBtn, v, "Buy").name = "VillageBuy";
		Btn(v, "VillageClose", "CloseMe");
		PageSetup st = Fill(Pg<PageSetup>(PageTypes.Setup));
		Btn(st, "SoundBtn", "SwitchSound");
		Btn(st, "SetupClose", "CloseMe");
		// Fill has already created the Bgm component; it is given a clip named bgm.
		Fill(Pg<PageCover>(PageTypes.Cover)).Bgm.clip = new AudioClip { name = "bgm" };
		Txt(Pg<PageLoading>(PageTypes.Loading).transform, "Tip", "加载中...");

		PageMain m = Pg<PageMain>(PageTypes.Main);
		// Set before Fill, so Fill leaves it alone, since Fill only fills null fields.
		m.BgAni = Prefab("BgAni");
		Fill(m).boxTransform.gameObject.AddComponent<Image>();
		// The first-pack button passes 1 to GetPacks and the big-pack button passes 0.
		m.packBtns = new[] { Btn(m, "FirstPackBtn", "GetPacks", 1), Btn(m, "BigPackBtn", "GetPacks", 0) };
		// Each button is named after the page method it calls.
		foreach (string s in new[] { "ShowChara", "ShowEquip", "ShowShop", "ShowSetup", "ShowActive" })
			Btn(m, s, s);

		PageMap map = Pg<PageMap>(PageTypes.Map);
		map.mapBg = MapBg;
		Btn(map, "BackMain", "BackMain");

		for (int i = 0; i < 2; i++)
		{
			// With i = 0: 2000 gold, 50 dia, price 6, packIndex 0, as the FPacks page. With i = 1:
			// 10000 gold, 300 dia, price 30, packIndex 3, as the BPacks page.
			PagePacks k = Fill(Pg<PagePacks>(i == 0 ? PageTypes.FPacks : PageTypes.BPacks));
			int gold = i == 0 ? 2000 : 10000, dia = i == 0 ? 50 : 300;
			k.itemInfo = new[] { new ItemInfo { itemID = 10000, itemCt = gold }, new ItemInfo { itemID = 10001, itemCt = dia } };
			k.price = i == 0 ? 6 : 30;
			k.packIndex = i * 3;
			Txt(k.transform, "Desc", gold + "金币 + " + dia + "钻石  ¥" + k.price);
			Btn(k, "BuyPack", "Buy");
			Btn(k, "ClosePack", "CloseMe");
		}

		PageShop shop = Fill(Pg<PageShop>(PageTypes.Shop));
		shop.tabBtnList = new TabBtn[3];
		for (int i = 0; i < 3; i++)
		{
			// Each tab calls ShowTab with its own index, 0 to 2, and gets the TabOn and TabOff
			// sprites in that order.
			TabBtn tb = shop.tabBtnList[i] = Fill(Btn(shop, "Tab" + i, "ShowTab", i).AddComponent<TabBtn>());
			tb.states = new[] { Spr("TabOn"), Spr("TabOff") };
		}
		// Fill created shopCtr with its own ActBtn child. That button is wired to the shop page's
		// Buy method.
		On(shop.shopCtr.ActBtn, shop, "Buy").name = "ShopBuy";
		Btn(shop, "ShopClose", "CloseMe");

		PageLevelInfo li = Fill(Pg<PageLevelInfo>(PageTypes.LevelInfo));
		li.Stars = new GameObject[3];
		for (int i = 0; i < 3; i++) li.Stars[i] = Txt(li.transform, "Star" + i, "★").gameObject;
		li.ReqAtkTxt.text = "需要攻击";
		li.NowAtkTxt.text = "当前攻击";
		li.mopLevelBtn.gameObject.SetActive(false);
		// This page's close button calls Close, not CloseMe.
		Btn(li, "LevelClose", "Close");

		PageMopResult mr = Fill(Pg<PageMopResult>(PageTypes.MopResult));
		On(mr.ConfirmBtn.gameObject, mr, "CloseMe");

		PageGain gain = Fill(Pg<PageGain>(PageTypes.Gain));
		// The whole gain page acts as the button, so a click anywhere on it calls CloseMe.
		On(gain.gameObject, gain, "CloseMe");

		PageGuide g = Fill(Pg<PageGuide>(PageTypes.Guide));
		// The message is moved under the dialog, so deactivating the dialog also hides the
		// message.
		g.DialogMsg.transform.SetParent(g.Dialog.transform);
		On(g.Mask.gameObject, g, "OnClick");
		// Every guide part starts inactive, including the mask that carries the OnClick button.
		foreach (Component c in new Component[] { g.Hand, g.Circle, g.Mask, g.Dialog, g.DemoSlideHand.transform, g.DemoTouch.transform })
			c.gameObject.SetActive(false);

		PageRevive rv = Pg<PageRevive>(PageTypes.Revive);
		// The revive and end buttons are built under a child named PausePopup_back.
		Transform back = Child(rv.transform, "PausePopup_back").transform;
		On(Child(back, "Yes_button"), rv, "Revive");
		On(Child(back, "No_button"), rv, "EndGame");

		Fill(Pg<PageTalk>(PageTypes.Talk));
		Btn(Fill(Pg<PageChara>(PageTypes.Chara)), "CharaClose", "CloseMe");
		Btn(Fill(Pg<PageEquip>(PageTypes.Equip)), "EquipClose", "CloseMe");
		Fill(Pg<PageInfoTitle>(PageTypes.InfoTitle));

		// Waiting is built under the live UI root, not as a prefab, and starts hidden.
		ui.Waiting = Child(UiRoot, "Waiting");
		Txt(ui.Waiting.transform, "Msg", "请稍候");
		ui.Waiting.SetActive(false);
		ui.InfoText = Prefab("InfoText").AddComponent<Text>();
		GameObject icon = pool.ItemIconObj = Prefab("ItemIcon");
		icon.AddComponent<Button>();
		// Fill created the CostOff object; it starts hidden.
		Fill(icon.AddComponent<ItemIcon>()).CostOff.SetActive(false);
		// Add fills the CircleShow, which gives Circle a child object. The Ring text is placed
		// under that child.
		Txt(Add<CircleShow>(pool.CirclePickObj = Prefab("CirclePick")).Circle.transform, "Ring", "○");
		pool.ResIcons = new[] { Spr("Gold"), Spr("Diamond"), Spr("Money") };
	}
}
