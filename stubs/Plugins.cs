// Stand-ins for the game's plug-ins: DOTween (DG.Tweening), iTween, SimpleJSON, JSONObject and the
// EtceteraAndroid phone plug-in. Only the members that the game calls; tweens set their end value once
// their time has passed in game time.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { InBack, OutBack }
	public delegate void TweenCallback();

	public class Tween
	{
		internal TweenCallback done;
		/// <summary>
		/// The ease is ignored here, whereas DOTween shapes the tween's progress by it.
		/// </summary>
		public Tween SetEase(Ease ease) => this;
		public Tween OnComplete(TweenCallback callback) { done = callback; return this; }

		internal static Tween After(Transform target, float duration, Action apply)
		{
			var tween = new Tween();
			Engine.After(target, duration, () => { apply(); tween.done?.Invoke(); });
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOScale(this Transform target, Vector3 endValue, float duration) =>
			Tween.After(target, duration, () => target.localScale = endValue);

		public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
			Tween.After(target, duration, () => target.anchoredPosition = endValue);
	}
}

public class iTween
{
	public enum EaseType { easeOutBack }

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>
	/// Only the y key is read and easetype is ignored; the object jumps to y once delay plus time
	/// have passed, whereas iTween moves it there gradually.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args) =>
		Engine.After(target, Convert.ToDouble(args["delay"] ?? 0f) + Convert.ToDouble(args["time"]),
			() => target.transform.position.y = Convert.ToSingle(args["y"]));
}

namespace SimpleJSON
{
	/// <summary>A node of parsed JSON; a missing key or index reads as an empty node.</summary>
	public class JSONNode
	{
		readonly JsonElement e;
		internal JSONNode(JsonElement e) { this.e = e; }

		public JSONNode this[string key] => new JSONNode(e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) ? v : default);
		public JSONNode this[int index] => new JSONNode(e.ValueKind == JsonValueKind.Array && index < e.GetArrayLength() ? e[index] : default);
		public int Count => e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : e.ValueKind == JsonValueKind.Object ? e.EnumerateObject().Count() : 0;
		public string Value => e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Undefined ? "" : e.GetRawText();
		public float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;
		public int AsInt => (int)AsFloat;
		public bool AsBool => Value.ToLowerInvariant() == "true";
	}

	public static class JSON
	{
		public static JSONNode Parse(string text) => new JSONNode(JsonDocument.Parse(text).RootElement);
	}
}

public class JSONObject
{
	public enum Type { OBJECT }
	readonly JsonObject fields = new JsonObject();
	public JSONObject() { }
	public JSONObject(Type type) { }
	public void AddField(string name, string value) => fields[name] = value;
	public override string ToString() => fields.ToJsonString();
}

public enum TTSQueueMode { Flush, Add }

/// <summary>The phone's plug-in: speech, toasts and the share sheet print what they would show.</summary>
public static class EtceteraAndroid
{
	/// <summary>
	/// Does nothing in this stub, and neither do initTTS and stop.
	/// </summary>
	public static void enableImmersiveMode(bool shouldEnable) { }
	public static void initTTS() { }
	public static void speak(string text, TTSQueueMode queueMode = TTSQueueMode.Flush) => Console.WriteLine("[speak] " + text);
	public static void stop() { }
	public static void showToast(string text, bool useShortDuration) => Console.WriteLine("[toast] " + text);
	public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string imagePath) =>
		Console.WriteLine("[share] " + text.Replace("\n", " ") + " | " + imagePath);
}
