/*
 * Base for every UI page. Awake caches the RectTransform and its starting sizeDelta. Each Update
 * first applies any running SizeAni step to sizeDelta and then calls the subclass's UpdateMe.
 * Pages join and leave UiMgr.Me.Pages: HideMe removes the page from that list and destroys it, and
 * FloatMe moves it to the end of both the list and the sibling order.
 */
using UnityEngine;

public class Page : MonoBehaviour {
	public bool FlagLock;
	protected RectTransform rect;
	protected Vector2 baseSize;
	protected SizeAni sizeAni;
	protected bool flagShown;
	protected float timeHide;
	internal PageTypes shownAs;
	internal bool exclusive;

	public virtual PageTypes PageEnum { get { return shownAs; } }

	void Awake() {
		InitMe();
	}

	protected virtual void InitMe() {
		rect = GetComponent<RectTransform>();
		baseSize = rect.sizeDelta;
		sizeAni = new SizeAni();
		flagShown = true;
	}

	void Update() {
		SizeUpdate();
		UpdateMe();
	}

	protected void SizeUpdate() {
		if (sizeAni.Running)
			rect.sizeDelta = sizeAni.Step();
	}

	public virtual void UpdateMe() {
	}

	public virtual void RefreshMe() {
	}

	public virtual void HideMe() {
		flagShown = false;
		UiMgr.Me.Pages.Remove(this);
		Destroy(gameObject);
	}

	public void CloseMe() {
		UiMgr.Me.HidePage(this);
	}

	public void FloatMe() {
		transform.SetAsLastSibling();
		UiMgr.Me.Pages.Remove(this);
		UiMgr.Me.Pages.Add(this);
	}

	protected void HideAniEndCall() {
		Destroy(gameObject);
	}
}

public class SizeAni {
	public event System.Action TimeEndDo;
	Vector2 from, to, time;
	public bool Running;

	public void FromToValue(Vector2 from, Vector2 to, float time) {
		this.from = from;
		this.to = to;
		// x starts at 0 and y holds the duration; Step uses x / y as the lerp factor.
		this.time = new Vector2(0, time);
		Running = true;
	}

	public Vector2 Step() {
		Running = GD.TimePass(ref time);
		if (!Running && TimeEndDo != null)
			TimeEndDo();
		// Once Running turns false the factor is forced to 1, so the last step lands exactly on
		// the target size.
		return Vector3.Lerp(from, to, Running ? time.x / time.y : 1);
	}
}
