/*
 * Keeps string identifiers for game achievements and one leaderboard as public constants, so that
 * calling code refers to each entry by a C# name instead of repeating the raw string. The class
 * has no methods and no state. Every member is a compile-time constant that callers read directly.
 */
namespace GalmeNo
{
	/// <summary>
	/// The class is static and holds only const fields, so it can't be instantiated and needs no
	/// setup before its values are read. Const strings are copied into each referencing assembly at
	/// compile time, so code built against this class must be recompiled after any value here
	/// changes.
	/// </summary>
	public static class GPGSIds
	{
		/// <summary>
		/// Related tiers such as wrecking_ball, wrecking_ball_champ and wrecking_ball_legend are
		/// spread through the list rather than kept together, so search the whole class before
		/// adding or renaming an entry.
		/// </summary>
		public const string achievement_champ_on_the_ropes = "YOUR_ACHIEVEMENT_ID_CHAMP_ON_THE_ROPES";
		public const string achievement_wrecking_ball_champ = "YOUR_ACHIEVEMENT_ID_WRECKING_BALL_CHAMP";
		public const string achievement_knockout_legend = "YOUR_ACHIEVEMENT_ID_KNOCKOUT_LEGEND";
		public const string achievement_collector_champ = "YOUR_ACHIEVEMENT_ID_COLLECTOR_CHAMP";
		public const string achievement_arena_fighter = "YOUR_ACHIEVEMENT_ID_ARENA_FIGHTER";
		public const string achievement_mvp_legend = "YOUR_ACHIEVEMENT_ID_MVP_LEGEND";
		public const string achievement_wrecking_ball_legend = "YOUR_ACHIEVEMENT_ID_WRECKING_BALL_LEGEND";
		public const string achievement_quick_hitting_champ = "YOUR_ACHIEVEMENT_ID_QUICK_HITTING_CHAMP";
		public const string achievement_cheetah = "YOUR_ACHIEVEMENT_ID_CHEETAH";
		public const string achievement_on_the_ropes = "YOUR_ACHIEVEMENT_ID_ON_THE_ROPES";
		public const string achievement_cheetah_champ = "YOUR_ACHIEVEMENT_ID_CHEETAH_CHAMP";
		public const string achievement_legend_on_the_ropes = "YOUR_ACHIEVEMENT_ID_LEGEND_ON_THE_ROPES";
		public const string achievement_knockout_champ = "YOUR_ACHIEVEMENT_ID_KNOCKOUT_CHAMP";
		public const string achievement_collector_legend = "YOUR_ACHIEVEMENT_ID_COLLECTOR_LEGEND";
		public const string achievement_cant_touch_me = "YOUR_ACHIEVEMENT_ID_CANT_TOUCH_ME";
		public const string achievement_quick_hitter = "YOUR_ACHIEVEMENT_ID_QUICK_HITTER";
		public const string achievement_arena_fighting_legend = "YOUR_ACHIEVEMENT_ID_ARENA_FIGHTING_LEGEND";
		public const string achievement_wrecking_ball = "YOUR_ACHIEVEMENT_ID_WRECKING_BALL";
		public const string achievement_quick_hitting_legend = "YOUR_ACHIEVEMENT_ID_QUICK_HITTING_LEGEND";
		public const string achievement_mvp = "YOUR_ACHIEVEMENT_ID_MVP";
		public const string achievement_untouchable = "YOUR_ACHIEVEMENT_ID_UNTOUCHABLE";
		public const string achievement_collector = "YOUR_ACHIEVEMENT_ID_COLLECTOR";
		/// <summary>
		/// This is the only leaderboard constant; the other 28 members are achievement identifiers,
		/// and the fields are not grouped by kind.
		/// </summary>
		public const string leaderboard_experience = "YOUR_LEADERBOARD_ID_EXPERIENCE";
		public const string achievement_cheetah_legend = "YOUR_ACHIEVEMENT_ID_CHEETAH_LEGEND";
		public const string achievement_mvp_king = "YOUR_ACHIEVEMENT_ID_MVP_KING";
		public const string achievement_cliffhanger = "YOUR_ACHIEVEMENT_ID_CLIFFHANGER";
		public const string achievement_knockout = "YOUR_ACHIEVEMENT_ID_KNOCKOUT";
		public const string achievement_cant_touch_me_at_all = "YOUR_ACHIEVEMENT_ID_CANT_TOUCH_ME_AT_ALL";
		public const string achievement_arena_fighting_champ = "YOUR_ACHIEVEMENT_ID_ARENA_FIGHTING_CHAMP";
	}
}
