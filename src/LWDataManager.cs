using UnityEngine;

/// <summary>
/// The player's progress and wallet, kept in PlayerPrefs. A new player owns character 0, has level
/// 0-0 open with its checkpoint 0 passed, stands and has selected "0-0", and has not played yet.
/// Checkpoints and levels are stored per land and level; weapon levels per character and gun, where
/// gun "-1" is the character's own health bonus.
/// </summary>
public static class LWDataManager
{
    const string GOLDS = "GOLDS";
    const string OWNED_CHARACTER = "OWNED_CHARACTER_";
    const string OWNED_PACK = "OWNED_PACK_";
    const string WEAPON_LEVEL = "WEAPON_LEVEL_";
    const string PASSED_CHECKPOINT = "PASSED_CHECKPOINT_";
    const string CURRENT_CHECKPOINT = "CURRENT_CHECKPOINT_";
    const string PASS_LEVEL = "PASS_LEVEL_";
    const string FREE_CONTINUE = "FREE_CONTINUE_";
    const string CURRENT_PROCESS = "CURRENT_PROCESS";
    const string CURRENT_SELECT = "CURRENT_SELECT";
    const string LEVEL_HEALTH = "LEVEL_HEALTH";
    const string LEVEL_GUN = "LEVEL_GUN";
    const string FIRST_PLAY = "FIRST_PLAY";
    const string SHOW_INTRO = "SHOW_INTRO";
    const string CURRENT_CHARACTER = "CURRENT_CHARACTER";
    const string INDEX_CONTROLLER = "INDEX_CONTROLLER";

    public static int GetGolds()
    {
        return PlayerPrefs.GetInt(GOLDS, 0);
    }

    public static void SetGolds(int golds)
    {
        PlayerPrefs.SetInt(GOLDS, golds);
    }

    public static void AddGolds(int golds)
    {
        SetGolds(GetGolds() + golds);
    }

    /// <summary>
    /// Spends the gold only when there is enough; otherwise nothing is taken, onNotEnough runs and
    /// the result is false.
    /// </summary>
    public static bool MinusGolds(int golds, Context.OnDeletegateNone onNotEnough = null)
    {
        if (GetGolds() < golds)
        {
            if (onNotEnough != null)
            {
                onNotEnough();
            }
            return false;
        }
        SetGolds(GetGolds() - golds);
        return true;
    }

    public static bool IsOwnedCharacter(int characterID)
    {
        return PlayerPrefs.GetInt(OWNED_CHARACTER + characterID, characterID == 0 ? 1 : 0) == 1;
    }

    public static void SetOwnedCharacter(int characterID, bool isOwned)
    {
        PlayerPrefs.SetInt(OWNED_CHARACTER + characterID, isOwned ? 1 : 0);
    }

    public static bool IsOwnedPack(string packID)
    {
        return PlayerPrefs.GetInt(OWNED_PACK + packID, 0) == 1;
    }

    public static void SetOwnedPack(string packID, bool isOwned)
    {
        PlayerPrefs.SetInt(OWNED_PACK + packID, isOwned ? 1 : 0);
    }

    public static int WeaponLevel(int characterID, string gunID)
    {
        return PlayerPrefs.GetInt(WEAPON_LEVEL + characterID + "_" + gunID, 0);
    }

    public static void SetWeaponLevel(int characterID, string gunID, int level)
    {
        PlayerPrefs.SetInt(WEAPON_LEVEL + characterID + "_" + gunID, level);
    }

    public static bool PassedCheckpoint(int land, int level, int checkpoint)
    {
        bool isStart = land == 0 && level == 0 && checkpoint == 0;
        return PlayerPrefs.GetInt(PASSED_CHECKPOINT + land + "_" + level + "_" + checkpoint, isStart ? 1 : 0) == 1;
    }

    public static void SetPassedCheckpoint(int land, int level, int checkpoint, bool isPassed)
    {
        PlayerPrefs.SetInt(PASSED_CHECKPOINT + land + "_" + level + "_" + checkpoint, isPassed ? 1 : 0);
    }

    /// <summary>The checkpoint a level resumes from; -1 once the level is finished.</summary>
    public static int CurrentCheckpoint(int land, int level)
    {
        return PlayerPrefs.GetInt(CURRENT_CHECKPOINT + land + "_" + level, 0);
    }

    public static void SetCurrentCheckpoint(int land, int level, int checkpoint)
    {
        PlayerPrefs.SetInt(CURRENT_CHECKPOINT + land + "_" + level, checkpoint);
    }

    public static bool PassLevelReal(int land, int level)
    {
        return PlayerPrefs.GetInt(PASS_LEVEL + land + "_" + level, land == 0 && level == 0 ? 1 : 0) == 1;
    }

    public static void SetPassLevelReal(int land, int level, bool isPassed)
    {
        PlayerPrefs.SetInt(PASS_LEVEL + land + "_" + level, isPassed ? 1 : 0);
    }

    /// <summary>1 while the free continue of this level has been used, so the next one costs coins.</summary>
    public static int FreeCoinContinue(int land, int level)
    {
        return PlayerPrefs.GetInt(FREE_CONTINUE + land + "_" + level, 0);
    }

    public static void SetFreeCOntinue(int land, int level, int value)
    {
        PlayerPrefs.SetInt(FREE_CONTINUE + land + "_" + level, value);
    }

    /// <summary>The furthest level reached, as "land-level".</summary>
    public static string GetCurrentProcess()
    {
        return PlayerPrefs.GetString(CURRENT_PROCESS, "0-0");
    }

    public static void SetCurrentProcess(int land, int level)
    {
        PlayerPrefs.SetString(CURRENT_PROCESS, land + "-" + level);
    }

    /// <summary>The level chosen on the map, as "land-level".</summary>
    public static string GetCurrentSelect()
    {
        return PlayerPrefs.GetString(CURRENT_SELECT, "0-0");
    }

    public static void SetCurrentSelect(int land, int level)
    {
        PlayerPrefs.SetString(CURRENT_SELECT, land + "-" + level);
    }

    /// <summary>Health saved at the last checkpoint.</summary>
    public static int GetLevelHealth()
    {
        return PlayerPrefs.GetInt(LEVEL_HEALTH, 0);
    }

    public static void SetLevelHealth(int health)
    {
        PlayerPrefs.SetInt(LEVEL_HEALTH, health);
    }

    /// <summary>Weapon index saved at the last checkpoint.</summary>
    public static int GetLevelGun()
    {
        return PlayerPrefs.GetInt(LEVEL_GUN, 0);
    }

    public static void SetLevelGun(int gunIndex)
    {
        PlayerPrefs.SetInt(LEVEL_GUN, gunIndex);
    }

    public static bool IsFirstPlay()
    {
        return PlayerPrefs.GetInt(FIRST_PLAY, 1) == 1;
    }

    /// <summary>Marks the first play as done.</summary>
    public static void SetFirstPlay()
    {
        PlayerPrefs.SetInt(FIRST_PLAY, 0);
    }

    public static bool isShowIntro()
    {
        return PlayerPrefs.GetInt(SHOW_INTRO, 0) == 1;
    }

    public static void SetShowIntro()
    {
        PlayerPrefs.SetInt(SHOW_INTRO, 1);
    }

    public static int currentCharacter
    {
        get { return PlayerPrefs.GetInt(CURRENT_CHARACTER, 0); }
        set { PlayerPrefs.SetInt(CURRENT_CHARACTER, value); }
    }

    /// <summary>The chosen layout of the on-screen controls.</summary>
    public static int indexController
    {
        get { return PlayerPrefs.GetInt(INDEX_CONTROLLER, 0); }
        set { PlayerPrefs.SetInt(INDEX_CONTROLLER, value); }
    }
}
