/*
 * The example host: loads the scene, runs the frames Unity would and reads typed commands, one a
 * line: tap, tap left, tap right, key left, key right, wait SECONDS, click Type.Method [int], show,
 * quit. The tests play the game through the same class.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DanielLochner.Assets.SimpleScrollSnap;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Session
{
	public const float Frame = 1f / 60;
	private const string Commands = "commands: tap [left|right], key left|right, wait SECONDS, click Type.Method [int], show, quit";

	public static void Main() {
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			if (!Run(line)) break;
		}
	}

	/// <summary>A fresh world with the scene loaded and its first frame run (Awake, Start).</summary>
	public static void Start() {
		Host.Reset();
		Scene.Load();
		Host.Tick(Frame);
	}

	/// <summary>Runs one command; false for quit.</summary>
	public static bool Run(string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1] : null;
		int number = 0;
		switch (words.Length == 0 ? "" : words[0]) {
			case "": break;
			case "tap": Host.PressMouse(argument == "left" ? Screen.width / 4f : argument == "right" ? Screen.width * 3 / 4f : Screen.width / 2f, Screen.height / 2f); Host.Tick(Frame); break;
			case "key": Host.PressKey(argument == "left" ? KeyCode.LeftArrow : KeyCode.RightArrow); Host.Tick(Frame); break;
			case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): Wait(seconds); break;
			case "click" when words.Length < 3 || int.TryParse(words[2], out number): Click(argument, number); break;
			case "show": Show(); break;
			case "quit": return false;
			default: Console.WriteLine(Commands); break;
		}
		return true;
	}

	public static void Wait(float seconds) {
		for (int frame = 0; frame < Math.Round(seconds / Frame); frame++) Host.Tick(Frame);
	}

	// What a button or an animation event does: the public method on the scene's object of that type
	// (an active one where there is one) of a GUI, FX or scroll snap script. The int is the method's
	// argument, or else picks the object.
	public static void Click(string target, int number) {
		string[] names = (target ?? "").Split('.');
		Type type = typeof(RaldaraGameManager).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes())
			.FirstOrDefault(t => t.Name == names[0] && (t.Name.StartsWith("RaldaraGui") || t.Name.StartsWith("RaldaraFX") || t == typeof(SimpleScrollSnap)));
		MethodInfo method = type == null || names.Length < 2 ? null : type.GetMethods().FirstOrDefault(m => m.Name == names[1]);
		Object[] found = type == null ? new Object[0] : Object.FindObjectsOfType(type, false);
		if (found.Length == 0 && type != null) found = Object.FindObjectsOfType(type, true);
		bool takesInt = method != null && method.GetParameters().Length == 1;
		if (method == null || found.Length <= (takesInt ? 0 : number)) {
			Console.WriteLine("nothing to click: " + target);
			return;
		}
		try {
			method.Invoke(found[takesInt ? 0 : number], takesInt ? new object[] { number } : null);
		} catch (TargetInvocationException e) {
			Debug.LogError(e.InnerException);
		} catch (Exception) {
			Console.WriteLine(Commands); // parameters other than () or (int), a negative int
		}
	}

	public static void Show() {
		RaldaraGameManager game = RaldaraGameManager.refToThis;
		Vector3 player = game.playerScript.transform.position;
		Console.WriteLine("state " + game.currentGameState + " | score " + game.currentScore + " | best " + game.currentBestScore + " | money " + game.currentMoney
			+ " | letters " + game.currentCollectedLetter + " | player " + player + (Time.timeScale == 0 ? " | paused" : ""));
		ShowChildren(game.guiController.transform, 1);
	}

	private static void ShowChildren(Transform parent, int depth) {
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			TMP_Text text = child.GetComponent<TMP_Text>();
			UnityEngine.UI.Text uiText = child.GetComponent<UnityEngine.UI.Text>();
			string shown = text != null ? text.text : uiText != null ? uiText.text : null;
			Console.WriteLine(new string(' ', depth * 2) + child.name + (shown != null ? ": " + shown.Replace("\n", " ") : ""));
			ShowChildren(child, depth + 1);
		}
	}
}
