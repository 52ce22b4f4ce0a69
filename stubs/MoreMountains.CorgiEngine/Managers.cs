// Stand-in for the MoreMountains.CorgiEngine platformer framework's managers: the game and level
// managers, the GUI manager with the panels and fields the game's scripts name, the input and
// sound managers.
using System;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
    public class GameManager : Singleton<GameManager>
    {
        public ICharacterBehavior Player;
        public bool IsStop;
    }

    [Serializable]
    public class LevelConfig
    {
        public bool IsEndless;
        public float Bound_Left;
        public float Bound_Right;
    }

    public class LevelManager : Singleton<LevelManager>
    {
        public LevelConfig levelConfig = new LevelConfig();

        /// <summary>The level's player, for everything that asks GameManager.</summary>
        public void SetCharacter(CharacterBehavior player)
        {
            GameManager.Instance.Player = player;
        }

        /// <summary>Loads the scene; the new one starts with time running.</summary>
        public void GotoLevel(string levelName)
        {
            Time.timeScale = 1f;
            SceneManager.LoadScene(levelName);
        }
    }

    public class GUIManager : Singleton<GUIManager>
    {
        public GameObject HUD;
        public GameObject PauseScreen;
        public GameObject panelShop;
        public GameObject panelFight;
        public GameObject panelGo;
        public GameObject panelConfigController;
        public GameObject panelGameButton;
        public GameObject panelButtonMove;
        public RectTransform buttonJump;
        public RectTransform buttonFire;
        public Text lifeText;
        public Text goldText;
        public PanelLifeController panelLife;
        public PanelEquipWeapon panelEquip;
        public PanelDieController panelDie;
        public PanelReward panelReward;

        public void RefreshGolds()
        {
            goldText.text = LWDataManager.GetGolds().ToString();
        }

        /// <summary>Pausing stops time and shows the pause screen; whoever resumes restores time.</summary>
        public void SetPause(bool state)
        {
            if (state) Time.timeScale = 0f;
            PauseScreen.SetActive(state);
        }
    }

    public class InputManager : Singleton<InputManager>
    {
        public bool isShooting { get; private set; }

        /// <summary>What the fire button is wired to.</summary>
        public void ShootStart() => isShooting = true;

        public void ShootStop() => isShooting = false;
    }

    /// <summary>Nothing is heard: the music and the one-shots are recorded.</summary>
    public class SoundManager : PersistentSingleton<SoundManager>
    {
        public bool MusicOn = true;
        public bool SfxOn = true;

        float soundEndsAt;

        public AudioClip backgroundMusic { get; private set; }
        public bool musicPaused { get; private set; }
        public AudioClip lastSound { get; private set; }

        public void PlayBackgroundMusic(AudioClip musicClip)
        {
            backgroundMusic = musicClip;
            musicPaused = !MusicOn;
        }

        public void PauseMusic() => musicPaused = true;
        public void UnPauseMusic() => musicPaused = false;

        public void PlayOneShot(AudioClip clip, float volume = 1f)
        {
            if (!SfxOn || clip == null) return;
            lastSound = clip;
            soundEndsAt = Mathf.Max(soundEndsAt, Time.unscaledTime + clip.length);
        }

        public bool isPlayingSound() => Time.unscaledTime < soundEndsAt;
    }
}
