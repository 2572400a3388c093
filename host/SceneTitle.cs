// Scene 0: the intro pages, the title, its start menu and credits, and the popup template.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Shared highlight colour, used by the start menu, the popup, the pause menu and the reply
	/// template.
	/// </summary>
	private static readonly Color Highlighted = new Color(1f, 0.8f, 0.2f, 1f);
	private static GameObject _popupPrefab;

	private static Transform BuildTitle()
	{
		GameObject canvas = Obj("Canvas");
		canvas.AddComponent<Canvas>();

		SkyStart sky = Obj("Sky").AddComponent<SkyStart>();
		sky.gameObject.AddComponent<MeshRenderer>();
		sky.StartColour = new Color(0.6f, 0.8f, 1f, 1f);

		// Only one intro is built: DemoIntro in the demo, TextTitle otherwise. Both read _camera,
		// so BuildCamera must run before this.
		if (Demo)
		{
			DemoIntro demo = Add<DemoIntro>("DemoIntro", canvas.transform);
			Set(demo, "_sky", sky);
			Set(demo, "_camera", _camera);
		}
		else
		{
			TextTitle title = Add<TextTitle>("TextTitle", canvas.transform);
			Set(title, "_sky", sky);
			Set(title, "_camera", _camera);
			Set(title, "_skipText", Txt("SkipText", title.transform, "", false));
			// One page per array and one Line child per string: Page1 gets Line1 and Line2, the
			// others Line1 only.
			string[][] pages = {
				new[] { "A car on a cliff road,", "stopped at first light." },
				new[] { "The engine will not turn over." },
				new[] { "Nothing to do but wait." } };
			for (int i = 0; i < pages.Length; i++)
			{
				GameObject page = Obj("Page" + (i + 1), title.transform);
				page.AddComponent<CanvasGroup>();
				page.AddComponent<TextTitlePage>();
				for (int j = 0; j < pages[i].Length; j++) { Tmp("Line" + (j + 1), page.transform, pages[i][j]); }
			}
		}

		// Built before the start menu, which takes it as _popupPrefab.
		_popupPrefab = PopupTemplate(canvas.transform);

		TitleMenu titleMenu = Group("TitleMenu", canvas.transform).gameObject.AddComponent<TitleMenu>();
		Set(titleMenu, "_detailText", Txt("Detail", titleMenu.transform, ""));

		StartMenu start = Group("StartMenu", canvas.transform, 0f).gameObject.AddComponent<StartMenu>();
		string[] entries = { "CONTINUE", "NEW GAME", "OPTIONS", "QUIT" };
		TextMeshProUGUI[] options = new TextMeshProUGUI[entries.Length];
		TextButton[] buttons = new TextButton[entries.Length];
		// buttons[i] sits on options[i]'s object, so the two arrays stay index-aligned.
		for (int i = 0; i < entries.Length; i++)
		{
			options[i] = Tmp(entries[i], start.transform, entries[i]);
			buttons[i] = options[i].gameObject.AddComponent<TextButton>();
		}
		Set(start, "_allOptions", options);
		Set(start, "_buttons", buttons);
		Set(start, "_defaultTextColor", Color.white);
		Set(start, "_highlightedTextColor", Highlighted);
		Set(start, "_popupPrefab", _popupPrefab);

		TitleCredits credits = Obj("TitleCredits", canvas.transform).AddComponent<TitleCredits>();
		Set(credits, "_vignette", Group("Vignette", credits.transform, 0f));
		string[] lines = { "presenting", "a game by", "the developers", "music by", "the composer" };
		// Paired with lines by index, so both arrays must keep the same length and order.
		string[] fields = { "_presenting", "_aGameBy", "_georgeWelvilio", "_musicBy", "_geoffPrirevio" };
		for (int i = 0; i < lines.Length; i++)
		{
			CanvasGroup g = Group(fields[i].TrimStart('_'), credits.transform, 0f);
			Tmp("Text", g.transform, lines[i]);
			Set(credits, fields[i], g);
		}

		// The save icon starts transparent.
		Add<SaveIcon>("SaveIcon", canvas.transform).gameObject.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		return canvas.transform;
	}

	private static GameObject PopupTemplate(Transform parent)
	{
		Popup popup = Group("Popup", Obj("PopupTemplate", parent, false).transform, 0f).gameObject.AddComponent<Popup>();
		Set(popup, "_titleText", Tmp("Title", popup.transform, ""));
		Set(popup, "_messageText", Tmp("Message", popup.transform, ""));
		// NO, the popup's first choice, starts highlighted, as in the prefab.
		TextMeshProUGUI no = Tmp("No", popup.transform, "NO");
		no.color = Highlighted;
		Set(popup, "_noText", no);
		Set(popup, "_yesText", Tmp("Yes", popup.transform, "YES"));
		Set(popup, "_highlightedColor", Highlighted);
		return popup.gameObject;
	}
}
