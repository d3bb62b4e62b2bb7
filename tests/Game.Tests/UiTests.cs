/*
 * Checks main page features: a pack that pays only when the SDK answers paid, the queue behind the
 * gain page, enhancing for gold, equipping a weapon and the AbilityShower count-up. ToMain builds
 * a fresh save and goes from the cover to the main page. The enhance and AbilityShower tests open
 * the Chara page directly with AddExclusive instead.
 */
using DataTransfer;
using UnityEngine;
using Xunit;

[Collection("game")]
public class UiTests
{
	static void ToMain()
	{
		Scene.Build(StartTests.NewSave());
		Host.Frame();
		Program.Run("click StartGame");
		Host.Frames(60);
	}

	[Fact]
	public void PackPaysOnlyWhenTheSdkAnswersPaid()
	{
		ToMain();
		int gold = PlayerInfo.Me.Money, dia = PlayerInfo.Me.Diamond;
		Program.Run("click FirstPackBtn");
		Program.Run("click BuyPack");
		Assert.True(UiMgr.Me.Waiting.activeSelf);
		Host.Frames(40);
		Assert.False(UiMgr.Me.Waiting.activeSelf);
		Assert.Equal(gold, PlayerInfo.Me.Money);
		// With the default unpaid answer, gold and the first-pack flag stay unchanged after the
		// wait.
		Assert.False(PlayerInfo.Me.isBuyFirstPacks);
		IPASdkRequst.getInstance().AnswerPaid = true;
		Program.Run("click BuyPack");
		Host.Frames(40);
		Assert.Equal(gold + 2000, PlayerInfo.Me.Money);
		Assert.Equal(dia + 50, PlayerInfo.Me.Diamond);
		Assert.True(PlayerInfo.Me.isBuyFirstPacks);
		// After paying, the first pack button hides and the next one shows.
		Assert.False(PageMain.Me.packBtns[0].activeSelf);
		Assert.True(PageMain.Me.packBtns[1].activeSelf);
		Assert.DoesNotContain(UiMgr.Me.Pages, p => p is PagePacks);
	}

	[Fact]
	public void GainShowsQueuedItemsInOrderAndStaysWhileOneWaits()
	{
		ToMain();
		PlayerInfo.Me.GainItem(2001, 1);
		PlayerInfo.Me.GainItem(1000, 1);
		PageGain gain = PageGain.Me;
		Assert.Equal(ODB.GetItemName(2001), gain.itemName.text);
		// Hiding while a second item waits keeps the page open, and it switches to item 1000
		// within 120 frames; only the last hide removes it.
		UiMgr.Me.HidePage(gain);
		Assert.Contains(gain, UiMgr.Me.Pages);
		Host.Frames(120);
		Assert.Equal(ODB.GetItemName(1000), gain.itemName.text);
		UiMgr.Me.HidePage(gain);
		Assert.DoesNotContain(gain, UiMgr.Me.Pages);
	}

	[Fact]
	public void EnhancePaysGoldForALevelAndRefusesWithoutIt()
	{
		string save = StartTests.NewSave();
		Scene.Build(save);
		Host.Frame();
		UiMgr.Me.ShowPage(PageTypes.Chara, PageShiftType.AddExclusive);
		Assert.True(UiMgr.Me.FlagExclusive);
		// Gold, cost and attack are read before the click, so the asserts compare against their
		// values before enhancing.
		int gold = PlayerInfo.Me.Money, cost = PlayerInfo.Me.EnhanceCost, atk = PlayerInfo.Me.NowAtkValue;
		Program.Run("click EnhanceBtn");
		Assert.Equal(gold - cost, PlayerInfo.Me.Money);
		Assert.Equal(1, PlayerInfo.Me.CharaLevel);
		Assert.True(PlayerInfo.Me.NowAtkValue > atk);
		PlayerInfo.Me.Money = 0;
		// The refusal text may appear in the click output or in the shown page, so both are
		// searched.
		Assert.Contains("金币不足", Program.Run("click EnhanceBtn") + Program.Run("show"));
		Assert.Equal(1, PlayerInfo.Me.CharaLevel);
		// Rebuilding on the same save keeps level 1, so the enhance was saved.
		Scene.Build(save);
		Assert.Equal(1, PlayerInfo.Me.CharaLevel);
	}

	[Fact]
	public void EquipSelectedWeaponChangesAttack()
	{
		ToMain();
		Program.Run("click ShowEquip");
		Program.Run("click Item2002");
		Program.Run("click EquipBtn");
		Assert.Equal(2002, PlayerInfo.Me.EquipWeapon);
		// Attack is the character attack plus data field 0 of item 2002, and the equip page shows
		// that total.
		Assert.Equal(PlayerInfo.Me.CharaAtk + ODB.GetItemData(2002, 0), PlayerInfo.Me.NowAtkValue);
		Assert.Equal(PlayerInfo.Me.NowAtkValue.ToString(), PageEquip.Me.wShower.WAtk.text);
	}

	[Fact]
	public void SecondSetMeEndsOnNewTargetInTheAnimationsTime()
	{
		Scene.Build(StartTests.NewSave());
		UiMgr.Me.ShowPage(PageTypes.Chara, PageShiftType.AddExclusive);
		Host.Frames(60);
		AbilityShower a = PageChara.Me.AtkShower;
		a.SetMe(100, 0, 0.5f);
		Host.Frames(15);
		a.SetMe(200, 0, 0.5f);
		Host.Frames(20);
		// Twenty frames after the second call the text has not reached 200, and 15 frames later it
		// has, so the finish follows the second call's start.
		Assert.NotEqual("200", a.baseNum.text);
		Host.Frames(15);
		Assert.Equal("200", a.baseNum.text);
	}
}
