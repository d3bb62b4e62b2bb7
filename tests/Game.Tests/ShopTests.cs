/*
 * Checks the shop page, reached from the main page through OpenShop: buying with gold or diamonds,
 * refusals when short, and diamond packs whose result depends on IPASdkRequst.AnswerPaid. It also
 * builds a sign-in icon by hand to check its count text and the scale animation of its check mark.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class ShopTests
{
	static void OpenShop()
	{
		Scene.Build(StartTests.NewSave());
		Host.Frame();
		Program.Run("click StartGame");
		Host.Frames(60);
		Program.Run("call PageMain.ShowShop");
	}

	[Fact]
	public void BuyPaysGoldOrDiamondsAndRefusesWhenShort()
	{
		OpenShop();
		Assert.Contains("木刀", Program.Run("show"));
		Program.Run("call PageShop.Select 1");
		Program.Run("call PageShop.Buy");
		// One purchase leaves 200 gold and a count of 2 for item 2001; the second Buy must be
		// refused with gold unchanged.
		Assert.Contains("金币 200", Program.Run("show"));
		Assert.Equal(2, PlayerInfo.Me.GetItemCt(2001));
		// The shop's own icon for item 2001 must update its count text right after buying.
		Assert.Equal("2", System.Array.Find(PageShop.Me.GetComponentsInChildren<ItemIcon>(), i => i.name == "Item2001").CountTxt.text);
		Program.Run("call PageShop.Buy");
		Assert.Contains("金币不足", Program.Run("show"));
		Assert.Equal(200, PlayerInfo.Me.Money);
		Program.Run("call PageShop.ShowTab 1");
		Program.Run("call PageShop.Buy");
		Assert.Equal(10, PlayerInfo.Me.Diamond);
		Program.Run("call PageShop.Select 2");
		Program.Run("call PageShop.Buy");
		Assert.Contains("钻石不足", Program.Run("show"));
		Assert.Equal(0, PlayerInfo.Me.GetItemCt(3002));
	}

	[Fact]
	public void DiamondPackGivesDiamondsOnlyWhenPaid()
	{
		OpenShop();
		Program.Run("call PageShop.ShowTab 2");
		Program.Run("call PageShop.Buy");
		// The Waiting overlay stays up while the pay request is pending and closes after 40
		// frames; with the default answer no diamonds are added.
		Assert.True(UiMgr.Me.Waiting.activeSelf);
		Host.Frames(40);
		Assert.False(UiMgr.Me.Waiting.activeSelf);
		Assert.Equal(20, PlayerInfo.Me.Diamond);
		IPASdkRequst.getInstance().AnswerPaid = true;
		Program.Run("call PageShop.Select 1");
		Program.Run("call PageShop.Buy");
		Host.Frames(40);
		// Once AnswerPaid is true, pack 1 adds 630 to the 20 already held.
		Assert.Equal(20 + 630, PlayerInfo.Me.Diamond);
		Assert.False(UiMgr.Me.Waiting.activeSelf);
	}

	[Fact]
	public void SigninIconBuildsItsIconAndScalesItsCheckIn()
	{
		Scene.Build(StartTests.NewSave());
		GameObject go = new GameObject("Signin");
		SigninItemIcon s = go.AddComponent<SigninItemIcon>();
		// The check child must exist before InitMe, which places it at sibling index 1.
		s.check = Scene.Child(go.transform, "check");
		s.checkTm = s.check.transform;
		s.InitMe(0, 1000, 3);
		Assert.Equal("3", go.GetComponentsInChildren<ItemIcon>()[0].CountTxt.text);
		Assert.Equal(1, s.checkTm.GetSiblingIndex());
		s.FlagCheck = false;
		Assert.False(s.check.activeSelf);
		s.ShowCheckAni();
		Host.Frames(6);
		Assert.True(s.check.activeSelf);
		// Six frames into ShowCheckAni the check is visible but only part scaled, and 30 frames
		// later it has reached full scale.
		Assert.InRange(s.checkTm.localScale.x, 0.05f, 0.95f);
		Host.Frames(30);
		Assert.Equal(Vector3.one, s.checkTm.localScale);
	}
}
