/*
 * Loading page that waits LoadTime seconds in a coroutine. Then target 0 goes to the main page,
 * and any other value closes this page and starts the level of the player's map node.
 */
using System.Collections;
using UnityEngine;

public class PageLoading : Page {
	static PageLoading me;
	public static PageLoading Me { get { return me; } }
	public float LoadTime = 0.5f;

	protected override void InitMe() {
		base.InitMe();
		me = this;
	}

	public void Loading(int target) {
		StartCoroutine(Load(target));
	}

	IEnumerator Load(int target) {
		yield return new WaitForSeconds(LoadTime);
		if (target == 0) {
			GameMgr.Me.ToMainPage();
		} else {
			CloseMe();
			StageMgr.Me.StartStage(PlayerInfo.Me.PosNode.LevelID);
		}
	}
}
