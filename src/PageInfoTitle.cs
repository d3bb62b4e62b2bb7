/*
 * Top bar for gold, diamonds and action points. It sets FlagLock so that HideNowPage and
 * HideAllPage skip it, and it redraws its texts every frame.
 */
using UnityEngine.UI;

namespace TalroDor {
	public class PageInfoTitle : Page {
		static PageInfoTitle me;
		public static PageInfoTitle Me { get { return me; } }
		public Text Gold;
		public Text Diamond;
		public Text ActPt;

		protected override void InitMe() {
			base.InitMe();
			me = this;
			FlagLock = true;
			UpdateMe();
		}

		public override void UpdateMe() {
			Gold.text = "金币 " + PlayerInfo.Me.Money;
			Diamond.text = "钻石 " + PlayerInfo.Me.Diamond;
			ActPt.text = "体力 " + PlayerInfo.Me.ActionPt;
		}
	}
}
