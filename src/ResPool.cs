/*
 * Scene-wide holder of prefabs, sprites and effects, reachable through Me once Awake has run.
 * AddBattleEfx instantiates an effect by index under the stage root, at a local position, and
 * returns its EfxObj.
 */
using UnityEngine;

public class ResPool : MonoBehaviour
{
	public static ResPool Me { get; private set; }
	public Sprite[] MapCharaIcons;
	public GameObject[] MapEfxList;
	public GameObject ItemIconObj;
	public GameObject CirclePickObj;
	public Sprite[] ResIcons;
	public GameObject[] BattleEfx;
	public GameObject[] BattleObjs;
	public GameObject TrackObj;

	void Awake()
	{
		Me = this;
	}

	public EfxObj AddBattleEfx(int efxID, Vector3 pos)
	{
		Transform t = Instantiate(BattleEfx[efxID]).transform;
		t.SetParent(StageMgr.Me.StageRoot);
		t.localPosition = pos;
		return t.GetComponent<EfxObj>();
	}
}
