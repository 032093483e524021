// The top bar, the cursor buttons, settings, pause and round setup, started as the game starts them.
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// The buttons sit side by side along the top 80 pixels, each starting where the last one ends:
	/// 50 + 224 = 274, 274 + 223 = 497, and so on.
	/// </summary>
	static readonly Rect Back = new Rect(50, 0, 224, 80), Stage = new Rect(274, 0, 223, 80), Players = new Rect(497, 0, 223, 80),
		Rules = new Rect(720, 0, 223, 80), Mutators = new Rect(943, 0, 223, 80);

	[Fact]
	public void TopBarSwitchesScreens()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.B1);
		// mainMenu is set directly, and one frame lets the top bar draw before any click.
		CamScript.mainMenu = MenuState.LevelSelect;
		scene.Frame();
		scene.Click(scene.ScreenPoint(Players));
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		scene.Click(scene.ScreenPoint(Rules));
		Assert.Equal(MenuState.Rules, CamScript.mainMenu);
		scene.Click(scene.ScreenPoint(Mutators));
		Assert.Equal(MenuState.MutatorSelect, CamScript.mainMenu);
		scene.Click(scene.ScreenPoint(Stage));
		Assert.Equal(MenuState.LevelSelect, CamScript.mainMenu);
		scene.Click(scene.ScreenPoint(Back));
		Assert.Equal(MenuState.MainMenu, CamScript.mainMenu);
	}

	[Fact]
	public void PlayNeedsTwoPlayersAndTwoHumansForGamble()
	{
		// With one player, Play stays on PlayerSelect and loads no level. Mode 3 also stays there
		// with K1, B1 and B2, and only K1 with G1 moves on to Gambling.
		var scene = Game.Choose(0, PlayerKey.K1);
		scene.Play();
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.Null(scene.cam.thisLevel);

		scene = Game.Choose(3, PlayerKey.K1, PlayerKey.B1, PlayerKey.B2);
		scene.Play();
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);

		scene = Game.Choose(3, PlayerKey.K1, PlayerKey.G1);
		scene.Play();
		Assert.Equal(MenuState.Gambling, CamScript.mainMenu);
		Assert.NotNull(scene.cam.thisLevel);
	}

	[Fact]
	public void MouseAndPadCursorPressButtonsOnce()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.B1);
		CamScript.mainMenu = MenuState.Rules;
		// Hovering over a button for three frames without clicking presses nothing.
		Input.mousePosition = scene.ScreenPoint(Players);
		scene.Frames(3);
		Assert.Equal(0, scene.cam.buttonPressNum);
		scene.Click(scene.ScreenPoint(Stage));
		Assert.Equal(1, scene.cam.buttonPressNum);
		Assert.Equal(MenuState.LevelSelect, CamScript.mainMenu);

		// The mouse is moved to the origin first, so the pad cursor alone decides what button1
		// presses once the axis has moved it for 80 frames.
		Input.mousePosition = Vector3.zero;
		Input.SetAxis("2axis1", -1);
		scene.Frames(80);
		Input.SetAxis("2axis1", 0);
		Assert.Equal(MenuState.LevelSelect, CamScript.mainMenu);
		Input.SetButton("0button1", true);
		Input.SetButton("0buttonAny", true);
		scene.Frames(3);
		Assert.Equal(2, scene.cam.buttonPressNum);
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
	}

	[Fact]
	public void SettingsAreAppliedSavedAndRestoredByANewStart()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.B1);
		CamScript.mainMenu = MenuState.Settings;
		scene.Frame();
		// y is measured from the top and flipped by Screen.height; x 225 with y 120 toggles
		// anti-aliasing and y 520 toggles music.
		scene.Click(new Vector3(225, Screen.height - 120, 0));
		Assert.False(scene.cam.antiAliasing);
		Assert.Equal(0, QualitySettings.antiAliasing);
		scene.Click(new Vector3(225, Screen.height - 520, 0));
		Assert.False(scene.cam.musicOn);
		// Pressing at 225 + 175 × 0.25 on the slider row sets the volume to 0.25; the button is
		// held for one frame and released on the next.
		Input.mousePosition = new Vector3(225 + 175 * 0.25f, Screen.height - 440, 0);
		Input.SetMouseButton(0, true);
		scene.Frame();
		Input.SetMouseButton(0, false);
		scene.Frame();
		Assert.Equal(0.25f, AudioListener.volume, 2);
		// The fallback defaults differ from the expected values, so these checks pass only if the
		// settings were saved.
		Assert.Equal(0, PlayerPrefs.GetInt("AA", 4));
		Assert.Equal(0, PlayerPrefs.GetInt("MUS", 1));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("VOL"), 2);

		// The volume is put back to 1 and Build is called without Choose, so PlayerPrefs are kept
		// and the first frame must restore them.
		AudioListener.volume = 1;
		scene = KarScene.Build();
		scene.Frame();
		Assert.False(scene.cam.antiAliasing);
		Assert.False(scene.cam.musicOn);
		Assert.Equal(0.25f, AudioListener.volume, 2);
	}

	[Fact]
	public void EscapePausesAndResumes()
	{
		var scene = Game.Start(0, PlayerKey.K1, PlayerKey.B1);
		Input.SetKey(KeyCode.Escape, true);
		scene.Frame();
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(MenuState.Paused, CamScript.mainMenu);
		Assert.Equal(0, Time.timeScale);
		// The frame with Escape released is what lets the next Escape count as a new press that
		// resumes the game.
		scene.Frame();
		Input.SetKey(KeyCode.Escape, true);
		scene.Frame();
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void RoundSetupSpawnsChosenKarsApartAndBlocksInputDuringTheCountdown()
	{
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.K2, PlayerKey.B1, PlayerKey.B2);
		CamScript.victory = 1;
		scene.cam.lifeChoice = 1;
		scene.Play();
		// Input is blocked as soon as Play is clicked, so holding Up through the countdown reads
		// as 0.
		Assert.True(KarInput.blocked);
		Input.SetKey(KeyCode.UpArrow, true);
		scene.Frames(20);
		Assert.Equal(0, KarInput.GetKey(PlayerKey.K1, KarKey.Up));
		var active = 0;
		foreach (var kar in CamScript.kars)
		{
			if (!kar.gameObject.activeSelf) continue;
			active++;
			Assert.True(kar.showScore);
			Assert.Equal(3, kar.lives);
			foreach (var other in CamScript.kars)
				if (other != kar && other.gameObject.activeSelf)
					Assert.True(Vector3.Distance(kar.transform.position, other.transform.position) > 50);
		}
		// Four kars take part and each shows its score with 3 lives. Every pair is more than 50
		// units apart, and the ball stays hidden during the countdown.
		Assert.Equal(4, active);
		Assert.False(CamScript.ballInstance.gameObject.activeSelf);
		scene.Frames(200);
		Assert.False(KarInput.blocked);
		// Up is still held from before, so once the countdown ends it reads 1 without a new press.
		Assert.Equal(1, KarInput.GetKey(PlayerKey.K1, KarKey.Up));
	}
}
