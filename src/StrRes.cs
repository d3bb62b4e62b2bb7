/// <summary>
/// Fixed Chinese text for the game: battle guide lines, enhancement messages, level descriptions,
/// and the lines that PageTalk.ShowTalk picks by index.
/// </summary>
public static class StrRes
{
	public static string[] GMsgBattle = {
		"蓝衣忍者来袭！",
		"敌人会冲到你面前发起攻击。",
		"先看我怎样闪开。",
		"很好，躲开了！",
		"敌人变成青色时最脆弱，划过它！",
		"干得好！继续消灭敌人。",
		"小心飞来的手里剑。",
		"生命耗尽时可以用钻石复活。",
		"两个敌人一起来了，一刀划过两个！"
	};
	public const string GMsgEnhanceDesc = "花费金币提升等级，攻击力随之上升。";
	public const string GMsgEnhance = "强化成功，攻击力提升了！";
	public static string[] LevelDesc = {
		"前方有忍者出没。",
		"竹林中埋伏着蓝衣忍者，击退他们！",
		"山道上手里剑横飞，小心前进。",
		"忍者首领就在据点深处，做好准备再来挑战。"
	};
	public static string[] Talk = {
		"祠堂的结界打开了，通往忍者据点的路已经出现。先回村庄做好准备吧！",
		"首领被击败了！祠堂随之消失，去山间小镇休息一下吧。"
	};
}
