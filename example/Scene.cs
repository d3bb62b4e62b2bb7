/*
 * Build creates the scene in a fixed order. It calls Host.NewWorld, makes the inactive Prefabs
 * holder and the UI root, then the camera, the player and GameMgrObj. Each of these three is kept
 * inactive while its fields are set, so its components wake with those fields in place. The
 * builders run with GameMgrObj still inactive: map, then pages, then battle. Child, Prefab and Spr
 * are the shared makers, and Fill walks a component's null public fields recursively to give each
 * one an object.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

// The host's part: builds the objects a scene would hold (prefabs under an inactive holder, as Unity keeps them).
public static partial class Scene
{
	/// <summary>
	/// UiRoot is the live parent for UI objects. Holder is the inactive Prefabs object that every
	/// Prefab call parents under.
	/// </summary>
	public static Transform UiRoot, Holder;
	public static GameObject GameMgrObj;

	static partial void BuildPages(UiMgr ui, ResPool pool);
	static partial void BuildMap(ResPool pool);
	static partial void BuildBattle(ResPool pool);

	public static void Build(string saveFolder)
	{
		Host.NewWorld(saveFolder);
		GameObject h = new GameObject("Prefabs");
		// Deactivated before any child is added, so objects parented under it never run Awake or
		// Update while they stay there.
		h.SetActive(false);
		Holder = h.transform;
		UiRoot = new GameObject("UI").transform;

		GameObject cam = new GameObject("Camera");
		// Components are added while the object is inactive, so their Awake calls wait for the
		// SetActive(true) call below.
		cam.SetActive(false);
		Camera camera = cam.AddComponent<Camera>();
		GameCamera gc = cam.AddComponent<GameCamera>();
		gc.CameraObj = camera;
		// Set before activation, so GameCamera.Awake copies (0, 0, -10) into NowPos.
		cam.transform.localPosition = new Vector3(0, 0, -10);
		cam.SetActive(true);

		GameObject player = new GameObject("Player");
		player.SetActive(false);
		player.AddComponent<PlayerCharaV2>();
		player.AddComponent<SpriteRenderer>().sprite = Spr("Player");
		player.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2.5f, 4);
		player.transform.localPosition = new Vector3(-5, -3.2f, 0);
		player.SetActive(true);

		GameMgrObj = new GameObject("GameMgr");
		// Stays inactive until all three builders finish. GameMgr.Awake and Start therefore run
		// only after every page prefab exists, and Start shows the Cover page.
		GameMgrObj.SetActive(false);
		GameMgrObj.AddComponent<GameMgr>().GameCam = gc;
		UiMgr ui = GameMgrObj.AddComponent<UiMgr>();
		ui.UiRoot = UiRoot;
		ResPool pool = GameMgrObj.AddComponent<ResPool>();
		GameMgrObj.AddComponent<SoundMnger>();
		GameMgrObj.AddComponent<StageMgr>().StageRoot = new GameObject("Stage").transform;
		// Order matters: BuildMap sets MapBg, which BuildPages reads.
		BuildMap(pool);
		BuildPages(ui, pool);
		BuildBattle(pool);
		// Activation wakes GameMgr, which sets GameMgr.Me and loads the player.
		GameMgrObj.SetActive(true);
	}

	/// <summary>
	/// The new object is placed under parent; with a null parent it stays at the scene root.
	/// </summary>
	public static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go;
	}

	/// <summary>
	/// Needs Build to have set Holder first. Objects made here then stay inactive until a copy of
	/// them is made.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		return Child(Holder, name);
	}

	public static Sprite Spr(string name)
	{
		// Makes a fresh Sprite on every call, with only its name set. Two calls with the same name
		// give two different sprites.
		return new Sprite { name = name };
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return Fill(go.AddComponent<T>());
	}

	/// <summary>
	/// The parameterless generic AddComponent&lt;T&gt;(). Fill closes it over each field's type.
	/// </summary>
	static readonly MethodInfo addComp = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

	// As the inspector would: a child for each empty object field, empty arrays and lists for the rest.
	public static T Fill<T>(T c) where T : Component
	{
		// depth counts nested Fill calls. Past three levels, a component is returned untouched,
		// which stops fields that lead back to their own types from recursing without end. For
		// example, a page (level 1) holding a component field (level 2) that holds another (level
		// 3) is filled, but a fourth nested component keeps its null fields.
		if (++depth > 3) { depth--; return c; }
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			// Fields that are already set, such as BgAni assigned before Fill, and readonly fields
			// are skipped.
			if (f.GetValue(c) != null || f.IsInitOnly) continue;
			// Each object is named after its field and placed under c. A GameObject field gets the
			// child itself and a Transform field gets the child's transform. Any other Component
			// field gets a new component of the exact field type on a new child, which is filled
			// in turn. Sprite fields get a named sprite. Arrays of non-Unity element types and
			// generic lists become empty, and arrays of Unity objects stay null.
			if (t == typeof(GameObject)) f.SetValue(c, Child(c.transform, f.Name));
			else if (typeof(Transform).IsAssignableFrom(t)) f.SetValue(c, Child(c.transform, f.Name).transform);
			else if (typeof(Component).IsAssignableFrom(t))
				f.SetValue(c, Fill((Component)addComp.MakeGenericMethod(t).Invoke(Child(c.transform, f.Name), null)));
			else if (t == typeof(Sprite)) f.SetValue(c, Spr(f.Name));
			else if (t.IsArray && !typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()))
				f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			else if (t.IsGenericType && typeof(IList).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
		}
		// Balances the increment at the top, so depth is back to its earlier value when Fill
		// returns.
		depth--;
		return c;
	}
	/// <summary>
	/// The current Fill nesting level; it is 0 outside any call.
	/// </summary>
	static int depth;
}
