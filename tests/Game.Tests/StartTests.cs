using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StartTests
{
	public static string NewSave()
	{
		return Path.Combine(Path.GetTempPath(), "ninja-" + Guid.NewGuid().ToString("N"));
	}

	[Fact]
	public void CoverLoadsIntoMainPageWithTitleBar()
	{
		Scene.Build(NewSave());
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

	[Fact]
	public void StoredSoundOffDisablesCoverMusic()
	{
		string save = NewSave();
		Scene.Build(save);
		PlayerPrefs.SetInt("s0SoundState", 0);
		Scene.Build(save);
		Assert.DoesNotContain("sound bgm", Program.Run("frames 2"));
		Assert.False(UiMgr.Me.Pages[0].GetComponent<PageCover>().Bgm.enabled);
	}
}
