// Scene 0: the pause menu and its quit-to-title question, and the settings canvas with its rows
// and the managers behind them.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Builds the settings canvas and the pause menu on canvas. Field names are passed as strings,
	/// so the compiler does not check them against the components' fields.
	/// </summary>
	private static void BuildPause(Transform canvas)
	{
		// The settings managers sit outside the settings canvas: it is inactive most of the time,
		// and VolumeManager applies the saved volumes from a coroutine at start.
		GameObject settingsManagers = Obj("SettingsManagers");
		ResolutionManager resolution = settingsManagers.AddComponent<ResolutionManager>();
		QualityManager quality = settingsManagers.AddComponent<QualityManager>();
		VolumeManager volume = settingsManagers.AddComponent<VolumeManager>();
		VibrationsManager vibrations = settingsManagers.AddComponent<VibrationsManager>();
		TextSpeedManager textSpeed = settingsManagers.AddComponent<TextSpeedManager>();

		SettingsMenu settings = Add<SettingsMenu>("Settings", canvas);
		CanvasGroup settingsGroup = settings.gameObject.AddComponent<CanvasGroup>();
		// The settings canvas starts fully transparent.
		settingsGroup.alpha = 0f;
		Set(settings, "_canvasGroup", settingsGroup);
		Set(settings, "_resolutionManager", resolution);
		Set(settings, "_qualityManager", quality);
		Set(settings, "_volumeManager", volume);
		Set(settings, "_vibrationsManager", vibrations);
		Set(settings, "_textSpeedManager", textSpeed);

		// Each Row registers its transform under the field name. SliderIn and Toggle read it back
		// by the same name, so these rows must exist before the sliders and toggles below.
		Transform resolutionRow = Row(settings, "_resolutionsTransform", 200f);
		// C# evaluates array elements in order, so Label is child 0 and Value child 1, which the
		// next line relies on. The value starts at the current screen size, e.g. "1920 x 1080".
		Set(settings, "_resolutionTexts", new[] { Tmp("Label", resolutionRow, "RESOLUTION"), Tmp("Value", resolutionRow, Screen.width + " x " + Screen.height) });
		Set(resolution, "_resolutionText", resolutionRow.GetChild(1).GetComponent<TextMeshProUGUI>());
		Set(settings, "_qualityText", Tmp("Label", Row(settings, "_qualityTransform", 160f), "QUALITY"));
		Set(settings, "_lowPowerText", Tmp("Label", Row(settings, "_lowPowerTransform", 0f), "LOW POWER"));
		Set(settings, "_sfxVolumeText", Tmp("Label", Row(settings, "_sfxVolumeTransform", 0f), "SFX VOLUME"));
		Set(settings, "_musicVolumeText", Tmp("Label", Row(settings, "_musicVolumeTransform", 0f), "MUSIC VOLUME"));
		Set(settings, "_textSpeedText", Tmp("Label", Row(settings, "_textSpeedTransform", 0f), "TEXT SPEED"));
		Set(settings, "_muteText", Tmp("Label", Row(settings, "_muteTransform", 0f), "MUTE"));
		Set(settings, "_vibrationsText", Tmp("Label", Row(settings, "_vibrationsTransform", 0f), "VIBRATION"));
		// The footer sits below the rows, at -200, against 200 for resolution and 160 for quality.
		Transform footer = Row(settings, "_footerItems", -200f);
		TextMeshProUGUI reset = Tmp("Reset", footer, "RESET");
		TextMeshProUGUI done = Tmp("Done", footer, "DONE");
		Set(settings, "_resetText", reset);
		Set(settings, "_doneText", done);
		Set(settings, "_resetButton", reset.gameObject.AddComponent<TextButton>());
		Set(settings, "_doneButton", done.gameObject.AddComponent<TextButton>());

		// The quality slider runs up to 2. The volumes and text speed run up to 1.
		Set(quality, "_slider", SliderIn(settings, "_qualityTransform", 2f));
		Set(volume, "_sfxSlider", SliderIn(settings, "_sfxVolumeTransform", 1f));
		Set(volume, "_musicSlider", SliderIn(settings, "_musicVolumeTransform", 1f));
		Set(textSpeed, "_slider", SliderIn(settings, "_textSpeedTransform", 1f));
		Set(quality, "_toggle", Toggle(settings, "_lowPowerTransform"));
		Set(volume, "_toggle", Toggle(settings, "_muteTransform"));
		Set(vibrations, "_toggle", Toggle(settings, "_vibrationsTransform"));
		// The same mixers are handed to the pause menu below.
		Set(volume, "_sfxMixer", _sfxMixer);
		Set(volume, "_musicMixer", _musicMixer);
		// Both keys have tangent 1, so the curve is the straight line y = x: 0.5 maps to 0.5.
		Set(volume, "_falloff", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));

		PauseMenu pause = Add<PauseMenu>("PauseMenu", canvas);
		pause.gameObject.AddComponent<Image>().color = Highlighted;
		// The pause menu gets the settings both as its GameObject and as its SettingsMenu
		// component.
		Set(pause, "_settingsCanvas", settings.gameObject);
		Set(pause, "_settingsMenu", settings);
		Set(pause, "_masterMixer", _masterMixer);
		Set(pause, "_sfxMixer", _sfxMixer);
		Set(pause, "_selectedTextColour", Highlighted);
		CanvasGroup overlay = Group("Overlay", pause.transform, 0f);
		Set(pause, "_canvasGroup", overlay);
		GameObject pauseCanvas = Obj("PauseCanvas", overlay.transform);
		Set(pause, "_pauseCanvas", pauseCanvas);
		GameObject menu = Obj("Menu", pauseCanvas.transform, false);
		Set(pause, "_pauseMenu", menu);
		CanvasGroup entries = Group("Entries", menu.transform, 0f);
		Set(pause, "_pauseMenuCanvasGroup", entries);
		Set(pause, "_resumeText", Tmp("Resume", entries.transform, "RESUME"));
		Set(pause, "_quitText", Tmp("Quit", entries.transform, "QUIT"));
		Set(pause, "_settingsText", Tmp("Settings", entries.transform, "SETTINGS"));
		CanvasGroup restart = Group("Restart", menu.transform, 0f);
		// The quit-to-title question starts inactive.
		restart.gameObject.SetActive(false);
		Set(pause, "_restartMenuCanvasGroup", restart);
		// The question's title starts empty.
		Set(pause, "_yesNoMenuTitle", Tmp("Title", restart.transform, ""));
		Set(pause, "_restartNoText", Tmp("No", restart.transform, "NO"));
		Set(pause, "_restartYesText", Tmp("Yes", restart.transform, "YES"));
		Set(pause, "_pauseBars", Group("PauseBars", pause.transform, 0f));
		Image white = Add<Image>("WhiteOverlay", pause.transform);
		// White with alpha 0, so the overlay starts invisible.
		white.color = new Color(1f, 1f, 1f, 0f);
		Set(pause, "_whiteOverlay", white);
	}

	/// <summary>
	/// Names the row from its field: "_qualityTransform" becomes "quality", and "_footerItems"
	/// becomes "footerItems".
	/// </summary>
	private static Transform Row(SettingsMenu settings, string field, float y)
	{
		Transform row = Obj(field.TrimStart('_').Replace("Transform", ""), settings.transform).transform;
		row.localPosition = new Vector3(0f, y, 0f);
		Set(settings, field, row);
		return row;
	}

	/// <summary>
	/// Reads the row registered by Row, so that row must be built first. Toggle has the same need.
	/// </summary>
	private static Slider SliderIn(SettingsMenu settings, string row, float max)
	{
		Slider slider = Add<Slider>("Slider", (Transform)Get(settings, row));
		slider.maxValue = max;
		return slider;
	}

	private static UIToggle Toggle(SettingsMenu settings, string row)
	{
		UIToggle toggle = Add<UIToggle>("Toggle", (Transform)Get(settings, row));
		GameObject on = Obj("On", toggle.transform);
		on.AddComponent<Image>();
		Tmp("Text", on.transform, "ON");
		Set(toggle, "_toggle", on);
		return toggle;
	}
}
