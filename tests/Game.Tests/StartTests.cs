/*
 * Starts the game from the cover and checks that it reaches the main page with its title bar and
 * that the sound switch persists. NewSave returns a new temp path on every call, so tests never
 * share a save, while passing the same path again restarts on it. StartToSetup restarts on a given
 * save and returns what the cover printed in its first two frames.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StartTests
{
	public static string NewSave()
	{
		// The "N" format gives 32 hex digits with no hyphens, which keeps the folder name plain.
		return Path.Combine(Path.GetTempPath(), "ninja-" + Guid.NewGuid().ToString("N"));
	}

	[Fact]
	public void CoverLoadsIntoMainPageWithTitleBar()
	{
		Scene.Build(NewSave());
		// The first two frames of a fresh save must play the bgm sound, since sound starts on.
		Assert.Contains("sound bgm", Program.Run("frames 2"));
		Assert.IsType<PageCover>(Assert.Single(UiMgr.Me.Pages));
		Assert.Contains("Touch cover, ready to start", Program.Run("click StartGame"));
		Assert.IsType<PageLoading>(Assert.Single(UiMgr.Me.Pages));
		Host.Frames(60);
		Assert.Contains(UiMgr.Me.Pages, p => p is PageMain);
		Assert.Contains(UiMgr.Me.Pages, p => p is TalroDor.PageInfoTitle);
		Assert.DoesNotContain(UiMgr.Me.Pages, p => p is PageCover);
		Assert.Contains(PlayerInfo.Me.Money.ToString(), Program.Run("show"));
	}

	// Starts on that save up to the Setup page; returns what the cover printed.
	static string StartToSetup(string save)
	{
		Scene.Build(save);
		string cover = Program.Run("frames 2");
		Program.Run("click StartGame");
		Host.Frames(60);
		Program.Run("call PageMain.ShowSetup");
		return cover;
	}

	[Fact]
	public void SoundSwitchIsFollowedByTheCoverAtTheNextStart()
	{
		string save = NewSave();
		StartToSetup(save);
		Assert.Contains("声音：开", Program.Run("show"));
		Program.Run("click SoundBtn");
		Assert.Contains("声音：关", Program.Run("show"));
		// After switching sound off, the next start's cover output has no bgm and the setup page
		// still reads off.
		Assert.DoesNotContain("sound bgm", StartToSetup(save));
		Assert.Contains("声音：关", Program.Run("show"));
		Program.Run("click SoundBtn");
		Assert.Contains("声音：开", Program.Run("show"));
		Assert.Contains("sound bgm", StartToSetup(save));
	}
}
