/*
 * Plays the game's music and sound effects through four audio sources, loading each clip by name
 * from Resources the first time it is asked for and caching it. Awake registers the component as
 * singleAudio and gives every source left unassigned in the Inspector a new AudioSource on this
 * object, so the play methods never check for a missing source. Music and the looping score sound
 * set a clip on their own source and start it, while effects are layered on Au_Effect with
 * PlayOneShot. Every Play method reads the music or sound-effect flag at call time, so changing a
 * setting only affects later calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound of the game scene. Clips load from Resources "Audio/&lt;name&gt;" (name = method name without
/// "Play"/"Stop"). Music follows GlobalData.isMusicOn, effects follow isSoundEffect.
/// </summary>
public class CSAudioControl : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so the last instance to wake replaces any earlier one.
	/// </summary>
	public static CSAudioControl singleAudio;

	public AudioSource Au_Main, Au_BG, Au_Score, Au_Effect;
	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake() {
		singleAudio = this;
		Au_Main = Src(Au_Main);
		Au_BG = Src(Au_BG);
		Au_Score = Src(Au_Score);
		Au_Effect = Src(Au_Effect);
	}

	/// <summary>
	/// An assigned source is kept as it is; a missing one is replaced by a component added to this
	/// GameObject with default settings.
	/// </summary>
	AudioSource Src(AudioSource s) {
		return s != null ? s : gameObject.AddComponent<AudioSource>();
	}

	AudioClip Clip(string name) {
		AudioClip c;
		// Failed loads are cached too: a missing clip is stored as null, so Resources.Load runs
		// only once for each name.
		if (!clips.TryGetValue(name, out c)) {
			c = Resources.Load("Audio/" + name, typeof(AudioClip)) as AudioClip;
			clips[name] = c;
		}
		return c;
	}

	void Music(AudioSource s, string name, bool loop) {
		// With music off this returns before touching the source, so its clip, loop flag and
		// playing state stay as they were.
		if (!PublicHolder.Instance.GlobalData.isMusicOn) return;
		s.clip = Clip(name);
		s.loop = loop;
		s.Play();
	}

	void Effect(string name) {
		if (!PublicHolder.Instance.GlobalData.isSoundEffect) return;
		AudioClip c = Clip(name);
		// Needed because a clip that failed to load is cached and returned as null.
		if (c != null) Au_Effect.PlayOneShot(c);
	}

	/// <summary>
	/// Starts only when Au_Main is silent, so entering the menu again does not restart a track that
	/// is already playing.
	/// </summary>
	public void PlayMenuMusic() { if (!Au_Main.isPlaying) Music(Au_Main, "MenuMusic", true); }
	public void StopMenuMusic() { Au_Main.Stop(); }
	public void PlayBGMusic() { Music(Au_BG, "BGMusic", true); }
	/// <summary>false pauses the run music (pause, revival board); true ends it.</summary>
	public void StopBGMusic(bool isEnd) { if (isEnd) Au_BG.Stop(); else Au_BG.Pause(); }
	/// <summary>
	/// Plays Au_BG with whatever clip it already holds; it sets no clip itself.
	/// </summary>
	public void PlayBGWhenContinue() { if (PublicHolder.Instance.GlobalData.isMusicOn) Au_BG.Play(); }
	public void PlayBGOver() { Music(Au_BG, "BGOver", false); }
	/// <summary>
	/// Both volume methods set the same absolute volume on Au_BG and only on it; the value is not
	/// added to or subtracted from the current volume.
	/// </summary>
	public void ReduceGameAudio(float volume) { Au_BG.volume = volume; }
	public void IncreaseGameAudio(float volume) { Au_BG.volume = volume; }
	/// <summary>
	/// The score sound loops on its own source and keeps playing until StopAu_ResultGetScore. It
	/// follows the sound-effect flag, not the music flag.
	/// </summary>
	public void PlayAu_ResultGetScore() { if (PublicHolder.Instance.GlobalData.isSoundEffect) { Au_Score.clip = Clip("Au_ResultGetScore"); Au_Score.loop = true; Au_Score.Play(); } }
	public void StopAu_ResultGetScore() { Au_Score.Stop(); }

	/// <summary>
	/// Every method below passes a name that is both the cache key and the file name under Audio.
	/// </summary>
	public void PlayAU_OPFall() { Effect("AU_OPFall"); }
	public void PlayAU_OPJump() { Effect("AU_OPJump"); }
	public void PlayAu_1jump() { Effect("Au_1jump"); }
	public void PlayAu_2jump() { Effect("Au_2jump"); }
	public void PlayAu_Applause() { Effect("Au_Applause"); }
	public void PlayAu_BlackDragonSound() { Effect("Au_BlackDragonSound"); }
	public void PlayAu_BloodHit() { Effect("Au_BloodHit"); }
	public void PlayAu_BloodStab() { Effect("Au_BloodStab"); }
	public void PlayAu_BombExp() { Effect("Au_BombExp"); }
	public void PlayAu_Bonus() { Effect("Au_Bonus"); }
	public void PlayAu_BoxShow() { Effect("Au_BoxShow"); }
	public void PlayAu_ClearScreen() { Effect("Au_ClearScreen"); }
	public void PlayAu_ClockCick() { Effect("Au_ClockCick"); }
	public void PlayAu_Cloud_passByWind() { Effect("Au_Cloud_passByWind"); }
	public void PlayAu_ContinueGame() { Effect("Au_ContinueGame"); }
	public void PlayAu_CuteDragonSound() { Effect("Au_CuteDragonSound"); }
	public void PlayAu_EnBamGrow() { Effect("Au_EnBamGrow"); }
	public void PlayAu_FireGet() { Effect("Au_FireGet"); }
	public void PlayAu_GreenDragonSound() { Effect("Au_GreenDragonSound"); }
	public void PlayAu_Horn() { Effect("Au_Horn"); }
	public void PlayAu_MeetBone() { Effect("Au_MeetBone"); }
	public void PlayAu_NinjaGetSkillball() { Effect("Au_NinjaGetSkillball"); }
	public void PlayAu_NinjaKillFriend() { Effect("Au_NinjaKillFriend"); }
	public void PlayAu_NinjaUseToiletPaper() { Effect("Au_NinjaUseToiletPaper"); }
	public void PlayAu_PerformReward() { Effect("Au_PerformReward"); }
	public void PlayAu_PhenixSound() { Effect("Au_PhenixSound"); }
	public void PlayAu_Rotate0() { Effect("Au_Rotate0"); }
	public void PlayAu_Rotate180() { Effect("Au_Rotate180"); }
	public void PlayAu_RotateSky() { Effect("Au_RotateSky"); }
	public void PlayAu_ShowSword() { Effect("Au_ShowSword"); }
	public void PlayAu_Shutter() { Effect("Au_Shutter"); }
	public void PlayAu_SkillGetDoubleDragon() { Effect("Au_SkillGetDoubleDragon"); }
	public void PlayAu_SkillReady() { Effect("Au_SkillReady"); }
	public void PlayAu_SkillShowSkillName() { Effect("Au_SkillShowSkillName"); }
	public void PlayAu_SkillTrigger() { Effect("Au_SkillTrigger"); }
	public void PlayAu_ThuGet() { Effect("Au_ThuGet"); }
	public void PlayAu_UIChangeRankTab() { Effect("Au_UIChangeRankTab"); }
	public void PlayAu_UpgradeDragon() { Effect("Au_UpgradeDragon"); }
	public void PlayAu_UpgradeNinja() { Effect("Au_UpgradeNinja"); }
	public void PlayAu_UpgradeWep() { Effect("Au_UpgradeWep"); }
	public void PlayAu_UseCoinJade() { Effect("Au_UseCoinJade"); }
	public void PlayAu_WindGet() { Effect("Au_WindGet"); }
	public void PlayAu_ZhenYuan() { Effect("Au_ZhenYuan"); }
	public void PlayAu_ZhenYuanExp() { Effect("Au_ZhenYuanExp"); }
	public void PlayAu_land() { Effect("Au_land"); }
	public void PlayCat() { Effect("Cat"); }
	public void PlayEnemyDead() { Effect("EnemyDead"); }
	public void PlayFireHit() { Effect("FireHit"); }
	public void PlayFireInit() { Effect("FireInit"); }
	public void PlayGiftBoxBig() { Effect("GiftBoxBig"); }
	public void PlayGiftBoxSmall() { Effect("GiftBoxSmall"); }
	public void PlayGiftEpic() { Effect("GiftEpic"); }
	public void PlayGiftNormal() { Effect("GiftNormal"); }
	public void PlayStoneFall() { Effect("StoneFall"); }
}
