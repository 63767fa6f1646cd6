/*
 * Plays the program through Program.Do with the same command strings the console accepts, then
 * checks objects, sounds, texts and stored scores. Play resets the static engine state one test
 * would otherwise leave for the next (time scale, held keys, random seed, in-memory PlayerPrefs),
 * opens the title and, for round tests, loads the scene directly. Get and Count search every scene
 * object, active or not, while Shown sees only active ones through GameObject.Find. Each frame is
 * 0.02 s of game time at time scale 1, so "wait 50" is one second.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>Opens the program with no stored high score, loads the scene and runs the commands as typed.</summary>
	static string Play(string scene, params string[] commands)
	{
		Time.timeScale = 1;
		Input.keysHeld.Clear();
		// Seed 7 makes random drops, such as power-ups from trees, the same on every run.
		UnityEngine.Random.InitState(7);
		// Clears only the in-memory values; the PlayerPrefs file is left as it is.
		PlayerPrefs.DeleteAll();
		Program.Open();
		if (scene != "title")
			Engine.Load(scene);
		return Do(commands);
	}

	static string Do(params string[] commands)
	{
		string line = null;
		foreach (string command in commands)
			line = Program.Do(command);
		return line;
	}

	static T Get<T>(string name) where T : Component
	{
		// First throws when no object has that name; prefabs are out of Engine.objects and are
		// never found.
		return Engine.objects.First(o => o.name == name).GetComponent<T>();
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	static int Count(string name)
	{
		return Engine.objects.Count(o => o.name == name);
	}

	static string Played(string name)
	{
		// Null when the source never played; PlayOneShot sets lastPlayed too.
		return Get<AudioSource>(name).lastPlayed?.name;
	}

	// Title

	[Fact]
	public void TitleShowsNoHighScoreAsZeroDollars()
	{
		Play("title", "wait 1");
		Assert.Equal("$0", Get<Text>("highScoreText").text);
	}

	[Fact]
	public void PointerOverAButtonShrinksItsGraphicsAndOffRestoresThem()
	{
		// The ray from (400, 300, -10) along +z meets the start button's box, (400, 180) the
		// credits button's, and (10, 10) only the title screen.
		Play("title", "mouse 400 300");
		Assert.Equal(2f, Get<Transform>("startButtonGraphics2").localScale.x);
		Do("mouse 400 180");
		Assert.Equal(2.41f, Get<Transform>("startButtonGraphics").localScale.x);
		Assert.Equal(1.74f, Get<Transform>("creditsButtonGraphics2").localScale.x);
		Do("mouse 10 10");
		Assert.Equal(2.08f, Get<Transform>("creditsButtonGraphics").localScale.x);
	}

	[Fact]
	public void StartClickLoadsTheRound()
	{
		Play("title", "mouse 400 300", "click");
		Assert.Equal("scene01", Engine.scene);
	}

	[Fact]
	public void CreditsBlockTheStartButtonUntilEscape()
	{
		Play("title", "mouse 400 180", "click", "mouse 400 300", "click");
		Assert.Equal("title", Engine.scene);
		Assert.True(Shown("creditCanvas") && !Shown("menuCanvas") && !Shown("titleScreen"));
		Do("hold Escape 1");
		Assert.True(Shown("menuCanvas") && !Shown("creditCanvas"));
		Do("click");
		Assert.Equal("scene01", Engine.scene);
	}

	// The round

	[Fact]
	public void NothingMovesBeforeTheFirstUpWhichFreesTheFlailAndStartsTheClock()
	{
		Play("scene01", "hold Left+Down 20");
		Score score = Get<Score>("Canvas");
		Assert.Equal(60f, score.m_timeLimitNotRounded);
		Assert.Equal("Time: \r\n", score.timeText.text);
		Assert.True(Get<Rigidbody>("Flail").isKinematic);
		Do("hold Up 1");
		Assert.False(Get<Rigidbody>("Flail").isKinematic);
		Assert.True(Get<AudioSource>("Canvas").isPlaying);
		Assert.Equal("normalMusic", Played("Main Camera"));
		// The first Up frame frees the flail and starts the music while the car stays at the
		// origin; only the next frame moves it.
		Assert.Equal(new Vector3(), Get<Transform>("Player").position);
		Do("hold Up 1");
		Assert.True(score.m_timeLimitNotRounded < 60);
		Assert.True(Get<Transform>("Player").position.z > 0);
	}

	[Fact]
	public void UpPushesAlongTheFacingUpToTheCapAndLeftRightTurn()
	{
		Play("scene01", "hold Up 100");
		Assert.Equal(75f, Get<Rigidbody>("Player").velocity.magnitude, 3);
		Assert.Equal("engine", Played("Player"));
		Assert.Equal(0f, Get<Transform>("Player").position.x);
		Do("hold Up+Right 20");
		Assert.True(Get<Transform>("Player").forward.x > 0.5f);
		Assert.True(Get<Transform>("Player").position.x > 0);
		Do("hold Down 2");
		Assert.Equal(0f, Get<PlayerMovement>("Player").m_vehicleSpeed);
		Do("wait 100");
		Assert.Equal("engineIdle", Played("Player"));
	}

	[Fact]
	public void TheClockTurnsRedUnderTenSecondsAndTimeOverStopsTheRound()
	{
		// 2560 frames are at most 51.2 s of game time, as frozen frames add none; against 61 s (60
		// plus Building1's second) that leaves the clock just under ten, and 500 more frames run
		// it out.
		Play("scene01", "hold Up 1", "hit flail Building1", "wait 2560");
		Score score = Get<Score>("Canvas");
		Assert.Equal(Color.red.g, score.timeText.material.color.g);
		Assert.True(Get<AudioSource>("Canvas").isPlaying && Get<AudioSource>("Canvas").loop);
		Assert.Equal("timeRunningOut", Played("Canvas"));
		Do("wait 500");
		Assert.True(Shown("timeoverText") && Shown("timeoverText1"));
		Assert.True(Get<Rigidbody>("Player").isKinematic && Get<Rigidbody>("Flail").isKinematic);
		Assert.Equal(750, PlayerPrefs.GetInt("highscore", 0));
	}

	[Fact]
	public void ALongLastFrameStillEndsTheRoundAndTheBoost()
	{
		Play("scene01", "hold Up 1", "enter PowerUp_Boost");
		Get<Score>("Canvas").m_timeLimitNotRounded = 0.08f;
		Get<Flail>("Flail").m_BoostTimeLeft_NotRounded = 0.08f;
		// At scale 5 a frame is 0.1 s, more than the 0.08 s left, so both timers step past zero in
		// one frame instead of landing on it.
		Time.timeScale = 5; // frames of 0.1 s
		Do("wait 3");
		Assert.True(Shown("timeoverText"));
		Assert.False(Shown("Shield") || Get<Flail>("Flail").m_ScoreMultiplier);
	}

	[Fact]
	public void FlailOnATreeHidesItLeavesTenPiecesShakesBigAndSometimesDropsAPowerUp()
	{
		// With seed 7, 31 trees must give at least one power-up of each kind but fewer than 15 in
		// all.
		Play("scene01", "hit flail Tree");
		Assert.False(Get<Renderer>("Tree").enabled || Get<Collider>("Tree").enabled);
		Assert.Equal(10, Count("treePiece(Clone)"));
		Assert.True(Get<CameraShake>("Main Camera").m_shake_power > 0.015f);
		for (int i = 0; i < 30; i++)
			Do("hit flail Tree");
		Assert.True(Count("PowerUp_GrowFlail(Clone)") > 0 && Count("PowerUp_Boost(Clone)") > 0);
		Assert.True(Count("PowerUp_GrowFlail(Clone)") + Count("PowerUp_Boost(Clone)") < 15);
	}

	[Fact]
	public void FlailOnABuildingPaysAddsASecondAndFreezesTime()
	{
		Play("scene01", "hit flail Building3");
		Score score = Get<Score>("Canvas");
		Assert.False(Get<Renderer>("Building3").enabled);
		// 25 pieces come from a one-element prefab array, and 25 dollar particles are emitted on
		// one copy.
		Assert.Equal(25, Count("buildingPiece(Clone)"));
		Assert.Equal(25, Get<ParticleSystem>("dollarParticle(Clone)").particleCount);
		Assert.Equal("coin", Played("SoundEffects"));
		Assert.Equal(750, score.money);
		Assert.Equal(61f, score.m_timeLimitNotRounded);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Get<CameraShake>("Main Camera").m_shake_power > 0.015f);
	}

	[Fact]
	public void TheShieldPaysDoubleForABuildingFromTheBoostsFirstFrame()
	{
		// A shield hit in the frame after the boost pickup pays 1500, double a flail hit's 750.
		Play("scene01", "enter PowerUp_Boost", "hit shield Building2");
		Assert.Equal(1500, Get<Score>("Canvas").money);
		Assert.Equal(61f, Get<Score>("Canvas").m_timeLimitNotRounded);
		Assert.Equal(25, Count("buildingPiece(Clone)"));
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void GrowLiftsAndEnlargesTheFlailUpTo2_5()
	{
		Play("scene01", "wait 1", "enter PowerUp_GrowFlail");
		Transform flail = Get<Transform>("Flail");
		// One pickup raises the scale from 0.8 to 0.85 and lifts the flail to y 0.5.
		Assert.Equal(0.85f, flail.localScale.x, 4);
		Assert.Equal(0.5f, flail.position.y, 4);
		Assert.Equal("powerUpGrow", Played("SoundEffects"));
		Assert.Equal(0, Count("PowerUp_GrowFlail"));
		for (int i = 0; i < 40; i++)
			Get<Flail>("Flail").PowerUpBig();
		Assert.Equal(2.5f, flail.localScale.x, 4);
	}

	[Fact]
	public void BoostAddsTimeAndEffectsThatAllResetWhenItEnds()
	{
		Play("scene01", "wait 1", "enter PowerUp_Boost", "enter PowerUp_GrowFlail");
		Flail flail = Get<Flail>("Flail");
		Assert.Equal(11f, Camera.main.fieldOfView);
		Assert.True(Shown("quadClose") && Shown("Shield") && Shown("moneyMultiplier"));
		Assert.True(Get<ParticleSystem>("speedParticles1").isPlaying);
		Assert.Equal("boostMusic", Played("Main Camera"));
		Assert.Equal("5", Get<Text>("TextTurboTime").text);
		Do("hold Up 1", "hold Up 1");
		Assert.Equal(87f, Get<PlayerMovement>("Player").m_vehicleSpeed);
		// 260 frames (5.2 s) outlast the boost, after which every effect checked here, the grow
		// included, is undone.
		Do("wait 260");
		Assert.False(Shown("quadClose") || Shown("Shield") || Shown("moneyMultiplier") || flail.m_ScoreMultiplier);
		Assert.False(Get<ParticleSystem>("speedParticles1").isPlaying);
		Assert.Equal(13f, Camera.main.fieldOfView);
		Assert.Equal(0.8f, flail.transform.localScale.x);
		Assert.Equal("normalMusic", Played("Main Camera"));
		Do("hit flail Building1");
		Assert.Equal(750, Get<Score>("Canvas").money);
	}

	[Fact]
	public void ASecondBoostAddsTimeWithoutASecondBigShake()
	{
		// After 0.6 s a second pickup leaves more than 9 s of boost, without starting the shake
		// again.
		Play("scene01", "wait 1", "enter PowerUp_Boost", "wait 30", "enter PowerUp_Boost");
		Assert.True(Get<Flail>("Flail").m_BoostTimeLeft_NotRounded > 9);
		Assert.True(Get<CameraShake>("Main Camera").m_shake_power <= 0);
	}

	[Fact]
	public void CrashingTheCarEndsTheRoundAndFreezesTheTexts()
	{
		Play("scene01", "hold Up 20", "hit flail Building1", "wait 5", "hit car Obstacle");
		Score score = Get<Score>("Canvas");
		string time = score.timeText.text;
		Assert.True(Shown("gameOver1") && Shown("gameOver2"));
		Assert.Equal("carCrash", Played("Player"));
		Assert.True(Get<Rigidbody>("Player").isKinematic && Get<Rigidbody>("Flail").isKinematic);
		Assert.Equal(750, PlayerPrefs.GetInt("highscore", 0));
		Do("hit flail Building2", "wait 50");
		Assert.Equal(time, score.timeText.text);
		Assert.Equal("Money: \r\n$750", score.scoreText.text);
	}

	[Fact]
	public void RStartsAFreshRoundAndEscapeShowsTheNewHighScoreOnTheTitle()
	{
		// A crash into a tree also ends the round; R reloads scene01 with money 0 and time running
		// again.
		Play("scene01", "hit flail Building1", "hit car Tree", "hold R 1", "wait 1");
		Assert.Equal("scene01", Engine.scene);
		Assert.Equal(0, Get<Score>("Canvas").money);
		Assert.False(Shown("gameOver1"));
		Assert.Equal(1f, Time.timeScale);
		Do("hold Escape 1", "wait 1");
		// Back on the title, the text reads 750 from the in-memory PlayerPrefs.
		Assert.Equal("$750", Get<Text>("highScoreText").text);
	}

	[Fact]
	public void TheCameraFollowsAtItsStartingOffsetAndShakesOnHits()
	{
		Play("scene01", "hold Up 100", "hit car Obstacle", "wait 300");
		Vector3 offset = Camera.main.transform.position - Get<Transform>("Player").position;
		Assert.True((offset - new Vector3(0, 80, -80)).magnitude < 0.01f);
		Vector3 before = Camera.main.transform.position;
		Do("hit flail Tree");
		Assert.NotEqual(before, Camera.main.transform.position);
	}

	[Fact]
	public void BreakPiecesVanishAfterFiveSecondsOfGameTime()
	{
		// 245 frames are at most 4.9 s of game time, short of the pieces' five seconds; 10 more
		// frames pass it.
		Play("scene01", "hit flail Building4", "wait 245");
		Assert.Equal(25, Count("buildingPiece(Clone)"));
		Do("wait 10");
		Assert.Equal(0, Count("buildingPiece(Clone)"));
	}

	[Fact]
	public void ASwitchedOffColliderKeepsItsRendererHidden()
	{
		Play("scene01", "hit flail Tree");
		Get<Renderer>("Tree").enabled = true;
		Do("wait 1");
		Assert.False(Get<Renderer>("Tree").enabled);
	}

	[Fact]
	public void TheHighScoreIsWrittenToThePlayerPrefsFileWhenTheProgramEnds()
	{
		File.Delete("PlayerPrefs.txt");
		PlayerPrefs.DeleteAll();
		// Clicks start on the title, earns 750 in the round and crashes; end of input ends Main,
		// which saves.
		System.Console.SetIn(new StringReader("mouse 400 300\nclick\nwait 1\nhit flail Building1\nhit car Obstacle\n"));
		System.Console.SetOut(TextWriter.Null);
		Program.Main();
		Assert.Contains("highscore=750", File.ReadAllText("PlayerPrefs.txt"));
	}

	// The rules the jobs rest on

	[Fact]
	public void OnlyBuildingsScoreAndTheStoredHighScoreOnlyRises()
	{
		Play("scene01", "wait 1");
		Score score = Get<Score>("Canvas");
		score.AddScore("Tree");
		Assert.Equal(0, score.money);
		score.StoreHighscore(500);
		score.StoreHighscore(300);
		Assert.Equal(500, PlayerPrefs.GetInt("highscore", 0));
	}

	[Fact]
	public void TheWarningSoundsOnlyUnderTenSecondsAndAnAddedSecondStopsIt()
	{
		Play("scene01", "hold Up 1", "wait 50");
		Score score = Get<Score>("Canvas");
		// From 10.5 s, 10 frames leave 10.3, still white and silent; 20 more leave 9.9, red with
		// the warning; the added second lifts it to 10.9 and stops the sound.
		score.m_timeLimitNotRounded = 10.5f;
		Do("wait 10");
		Assert.Equal(1f, score.timeText.material.color.g);
		Assert.NotEqual("timeRunningOut", Played("Canvas"));
		Do("wait 20");
		Assert.Equal(0f, score.timeText1.material.color.g);
		Assert.True(Get<AudioSource>("Canvas").isPlaying);
		score.AddTime(1);
		Do("wait 1");
		Assert.Equal(1f, score.timeText1.material.color.g);
		Assert.False(Get<AudioSource>("Canvas").isPlaying);
	}

	[Fact]
	public void AHitDuringAFreezeAddsNoSecondFreeze()
	{
		// A second hit during the first hit's freeze does not extend it: two frames later time is
		// still frozen, and the next frame restores scale 1.
		Play("scene01", "hit flail Building1", "hit flail Building2", "wait 2");
		Assert.Equal(0f, Time.timeScale);
		Do("wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Get<Flail>("Flail").pauseFXisON);
	}
}
