using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("game")]
public class BattleTests
{
	ITestOutputHelper o;
	public BattleTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Explore()
	{
		Scene.Build(StartTests.NewSave());
		PlayerPrefs.SetInt("GuideComplete", 1);
		Host.Frame();
		Program.Run("click StartGame");
		Host.Frames(60);
		PlayerInfo.Me.PosNodeName = "竹林";
		o.WriteLine(Program.Run("click GameBtn"));
		o.WriteLine(Program.Run("frames 60"));
		o.WriteLine(Program.Run("show"));
		UiMgr.Me.ShowPage(PageTypes.LevelInfo, PageShiftType.AddExclusive);
		o.WriteLine(Program.Run("show"));
		o.WriteLine(Program.Run("click startLevelBtn"));
		o.WriteLine(Program.Run("frames 40"));
		o.WriteLine(Program.Run("show"));
		o.WriteLine(StageMgr.Me.LevelID + " " + StageMgr.Me.FlagPlaying);
	}
}
