// The start: plays the engine's part. Loads the game's first scene, then runs one command a line from
// standard input until it ends (see README). The first argument is the data folder.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

Application.persistentDataPath = Path.GetFullPath(args[0]);
Directory.CreateDirectory(Application.persistentDataPath);
Engine.buildScene = Scenes.Build;
Engine.Safe(() => Application.LoadLevel("Loading"));
for (string line; (line = Console.ReadLine()) != null;)
{
	var word = line.Split(' ', 3);
	var named = Engine.All().Where(g => word.Length > 1 && g.name == word[1] && g.activeInHierarchy);
	switch (word[0])
	{
		case "tap":
			var button = named.Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
			if (button != null && button.interactable)
			{
				EventSystem.current.currentSelectedGameObject = button.gameObject;
				Engine.Safe(button.onClick.Invoke);
			}
			Engine.Frame();
			break;
		case "type":
			var field = named.Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null);
			if (field != null)
			{
				field.text = word.Length > 2 ? word[2] : "";
				Engine.Safe(field.onEndEdit.Invoke);
			}
			Engine.Frame();
			break;
		case "key":
			Engine.escape = true;
			Engine.Frame();
			Engine.escape = false;
			break;
		case "wait":
			for (int n = (int)Math.Round(double.Parse(word[1], CultureInfo.InvariantCulture) / Engine.step); n > 0; n--) Engine.Frame();
			break;
		case "look":
			Console.WriteLine("[look] " + Application.loadedLevelName);
			foreach (var g in Engine.All().Where(Shown))
				if (g.GetComponent<Text>() is Text text) Console.WriteLine(g.name + ": " + text.text);
			break;
		case "net":
			Application.internetReachability = word[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			break;
	}
}

// On screen: active, not scaled to nothing and not moved a screen away, nor any of its parents.
static bool Shown(GameObject g)
{
	var r = (RectTransform)g.transform;
	return g.activeInHierarchy && r.localScale.x != 0 && Math.Abs(r.anchoredPosition.x) < Screen.width
		&& Math.Abs(r.anchoredPosition.y) < Screen.height && (r.parent == null || Shown(r.parent.gameObject));
}
