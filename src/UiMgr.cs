/*
 * Page stack for the UI. ShowPage instantiates the prefab at the page's PageTypes index under
 * UiRoot and records it in Pages, where the last entry is the page drawn on top. Hiding goes
 * through each page's HideMe, which takes the page out of the list, and HidePage then refreshes
 * the new top page. Locked pages survive HideNowPage and HideAllPage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each value is an index into PagePrefabs, so this order must match the prefab array.
/// </summary>
public enum PageTypes { Cover, Loading, Main, Map, Gain, Guide, Chara, Equip, LevelInfo, FPacks, BPacks, Shop, Setup, Active, MopResult, Village, Talk, InfoTitle, Revive }

public enum PageShiftType { Add, AddExclusive }

public class UiMgr : MonoBehaviour {
	static UiMgr me;
	public static UiMgr Me { get { return me; } }

	public Transform UiRoot;
	public GameObject[] PagePrefabs;
	public GameObject Waiting;
	public Text InfoText;
	public List<Page> Pages = new List<Page>();

	public bool FlagExclusive { get { return Pages.Exists(p => p.exclusive); } }

	void Awake() {
		me = this;
	}

	public void ShowPage(PageTypes page, PageShiftType shift) {
		Page p = Instantiate(PagePrefabs[(int)page], UiRoot).GetComponent<Page>();
		p.shownAs = page;
		p.exclusive = shift == PageShiftType.AddExclusive;
		// Pages shown from this page's Awake are already listed: keep the list in sibling order.
		int i = Pages.Count;
		while (i > 0 && Pages[i - 1].transform.GetSiblingIndex() > p.transform.GetSiblingIndex())
			i--;
		Pages.Insert(i, p);
		p.RefreshMe();
	}

	public void HidePage(Page page) {
		page.HideMe();
		// The page below is refreshed only when the hidden page really left the list.
		if (!Pages.Contains(page) && Pages.Count > 0)
			Pages[Pages.Count - 1].RefreshMe();
	}

	public void HideNowPage() {
		Page p = Pages.FindLast(q => !q.FlagLock);
		if (p != null)
			HidePage(p);
	}

	public void HideAllPage() {
		// The list is copied first, because HideMe removes pages from it.
		foreach (Page p in Pages.ToArray())
			if (!p.FlagLock)
				p.HideMe();
	}

	public void ShowInfo(string msg, Color color, Vector3 pos, float time) {
		Text t = Instantiate(InfoText.gameObject, UiRoot).GetComponent<Text>();
		t.text = msg;
		t.color = color;
		t.transform.localPosition = pos;
		Destroy(t.gameObject, time);
	}

	public void ShowWaiting() {
		Waiting.SetActive(true);
		Waiting.transform.SetAsLastSibling();
	}

	public void HideWaiting() {
		Waiting.SetActive(false);
	}
}
