/*
 * Keeps play statistics and one-time flags in PlayerPrefs and reports achievement progress through
 * Unity's Social API. Each getter reads the stored value with a default of 0; each setter first
 * reports when the local user is authenticated and then stores the value, so counts are saved even
 * while signed out. Callers update counters with ++, which reads and writes through these
 * properties.
 */
using UnityEngine;

public class GameAchievement{
	public const string FIRST_BLOOD = "FIRST_BLOOD";
	public const string KILL_SOLDIER = "KILL_SOLDIER";
	public const string KILL_ROBOT = "KILL_ROBOT";
	public const string KILL_TANK = "KILL_TANK";
	public const string DESTROY_BOX = "DESTROY_BOX";
	public const string PLAYER_DIE = "PLAYER_DIE";
	public const string SAVED_POINT = "SAVED_POINT";
	public const string MAP1_COMPLETED = "MAP1_COMPLETED";
	public const string MAP2_COMPLETED = "MAP2_COMPLETED";
	public const string MAP3_COMPLETED = "MAP3_COMPLETED";

	/// <summary>
	/// Flags report 100 percent only while the stored flag is still 0, so the report follows the
	/// stored state, not value; value is stored as 1 or 0.
	/// </summary>
	public static bool isFirstBlood{
		get{
			return PlayerPrefs.GetInt(FIRST_BLOOD, 0) == 1;
		}
		set{
			if(Social.localUser.authenticated && PlayerPrefs.GetInt(FIRST_BLOOD, 0) == 0){
				Social.ReportProgress("com.rocket.supercommander.achievement_first_blood", 100.0f, null);
			}
			PlayerPrefs.SetInt(FIRST_BLOOD, value ? 1 : 0);
		}
	}

	public static int numberSoldierKilled{
		get{
			return PlayerPrefs.GetInt(KILL_SOLDIER, 0);
		}
		// Each tier is reported only while value is at or below its target, as 100 * value /
		// target percent: 30 kills skip the 10 tier and report 60, 15 and 6 percent for 50, 200
		// and 500. Past the largest target nothing is sent, so no report exceeds 100 percent.
		set{
			if (Social.localUser.authenticated) {
				if (value <= 10) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_strike", (100 * value / 10f), null);
				}
				if (value <= 50) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_kill_box", (100 * value / 50), null);
				}
				if (value <= 200) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_the_killer", (100 * value / 200f), null);
				}
				if (value <= 500) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_magic_gun", (100 * value / 500f), null);
				}
			}

			PlayerPrefs.SetInt(KILL_SOLDIER, value);
		}
	}

	/// <summary>
	/// Robot kills use targets 5, 20, 50, 100 and 200; 12 kills report 60, 24, 12 and 6 percent.
	/// </summary>
	public static int numberRobotKilled{
		get{
			return PlayerPrefs.GetInt(KILL_ROBOT, 0);
		}
		set{
			if (Social.localUser.authenticated) {
				if (value <= 5) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_the_cleaner", (100 * value / 5f), null);
				}
				if (value <= 20) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_still_alive", (100 * value / 20f), null);
				}
				if (value <= 50) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_wth", (100 * value / 50f), null);
				}
				if (value <= 100) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_unstoppable", (100 * value / 100f), null);
				}
				if (value <= 200) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_are_you_kidding_me", (100 * value / 200f), null);
				}
			}

			PlayerPrefs.SetInt(KILL_ROBOT, value);
		}
	}

	/// <summary>
	/// Tank kills use targets 5 to 200; 8 kills report 80, 40, 16, 8 and 4 percent for 10, 20, 50,
	/// 100 and 200.
	/// </summary>
	public static int numberTankKilled{
		get{
			return PlayerPrefs.GetInt(KILL_TANK, 0);
		}
		set{
			if (Social.localUser.authenticated) {
				if (value <= 5) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_tanker", (100 * value / 5f), null);
				}
				if (value <= 10) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_lucky", (100 * value / 10f), null);
				}
				if (value <= 20) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_good", (100 * value / 20f), null);
				}
				if (value <= 50) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_expert", (100 * value / 50f), null);
				}
				if (value <= 100) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_tank_killer", (100 * value / 100f), null);
				}
				if (value <= 200) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_conflict", (100 * value / 200f), null);
				}
			}
			PlayerPrefs.SetInt(KILL_TANK, value);
		}
	}

	/// <summary>
	/// Box counts run up to a 1000 target; 250 boxes report 50 and 25 percent for the 500 and 1000
	/// tiers only.
	/// </summary>
	public static int numberBoxDestroyed{
		get{
			return PlayerPrefs.GetInt(DESTROY_BOX, 0);
		}
		set{
			if (Social.localUser.authenticated) {
				if (value <= 20) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_box", (100 * value / 20f), null);
				}
				if (value <= 50) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_big_box", (100 * value / 50f), null);
				}
				if (value <= 100) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_vandal", (100 * value / 100f), null);
				}
				if (value <= 200) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_free_shoot", (100 * value / 200f), null);
				}
				if (value <= 500) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_go_ahead", (100 * value / 500f), null);
				}
				if (value <= 1000) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_crazy", (100 * value / 1000f), null);
				}
			}
			PlayerPrefs.SetInt(DESTROY_BOX, value);
		}
	}

	/// <summary>
	/// Incremented by DieController.Die; the first death reports 100 percent for the 1 target and
	/// 10, 5, 2 and 1 percent for the others.
	/// </summary>
	public static int numberPlayerDie{
		get{
			return PlayerPrefs.GetInt(PLAYER_DIE, 0);
		}
		set{
			if (Social.localUser.authenticated) {
				if (value <= 1) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_dont_hurry", (100 * value / 1f), null);
				}
				if (value <= 10) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_noober", (100 * value / 10f), null);
				}
				if (value <= 20) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_so_sad", (100 * value / 20f), null);
				}
				if (value <= 50) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_dead_man", (100 * value / 50f), null);
				}
				if (value <= 100) {
					Social.ReportProgress ("com.rocket.supercommander.achievement_omg", (100 * value / 100f), null);
				}
			}
			PlayerPrefs.SetInt(PLAYER_DIE, value);
		}
	}

	/// <summary>
	/// Map flags are set for land 0 only: EnterPoint sets the first two, and EnterPoint or
	/// ObjectEndZone the third.
	/// </summary>
	public static bool isMap1Completed{
		get{
			return PlayerPrefs.GetInt(MAP1_COMPLETED, 0) == 1;
		}
		set{
			if(Social.localUser.authenticated && PlayerPrefs.GetInt(MAP1_COMPLETED, 0) == 0){
				Social.ReportProgress("com.rocket.supercommander.achievement_go_go", 100.0f, null);
			}
			PlayerPrefs.SetInt(MAP1_COMPLETED, value ? 1 : 0);
		}
	}

	public static bool isMap2Completed{
		get{
			return PlayerPrefs.GetInt(MAP2_COMPLETED, 0) == 1;
		}
		set{
			if(Social.localUser.authenticated && PlayerPrefs.GetInt(MAP2_COMPLETED, 0) == 0){
				Social.ReportProgress("com.rocket.supercommander.achievement_lets_go", 100.0f, null);
			}
			PlayerPrefs.SetInt(MAP2_COMPLETED, value ? 1 : 0);
		}
	}

	public static bool isMap3Completed{
		get{
			return PlayerPrefs.GetInt(MAP3_COMPLETED, 0) == 1;
		}
		set{
			if(Social.localUser.authenticated && PlayerPrefs.GetInt(MAP3_COMPLETED, 0) == 0){
				Social.ReportProgress("com.rocket.supercommander.achievement_hmmm", 100.0f, null);
			}
			PlayerPrefs.SetInt(MAP3_COMPLETED, value ? 1 : 0);
		}
	}
}
