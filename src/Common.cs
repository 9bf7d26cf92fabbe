/*
 * Static helpers shared across the game: UTC time round-tripping and formatting, short fade-in
 * coroutines for images and sprites, colour, path, modulo, bundle-name and MD5 helpers,
 * placeholder substitution, delayed calls and a typewriter text effect. Coroutines run on
 * GlobalGameObject. The keyed registry maps a string to a stack of CoroutineItem objects: Start
 * pushes a running item, and Stop pops and halts every item under that key. TypeText builds a
 * CoroutineItem whose stop action completes the text at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Common
{
	/// <summary>
	/// Splits seconds into two-digit fields, so 3725 gives 01:02:05; hours do not wrap, so 90000
	/// gives 25:00:00.
	/// </summary>
	public static string FormatTime(int time)
	{
		int seconds = time % 60;
		int minutes = (time / 60) % 60;
		int hours = time / (60 * 60);
		
		return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
	}
	
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	private static Dictionary<string, Stack<CoroutineItem>> coroutines = new Dictionary<string, Stack<CoroutineItem>> ();
	
	#region DateTime
	public static DateTime NowUtc {
		get { return DateTime.Now.ToUniversalTime(); }
	}
	
	/// <summary>
	/// Stores UTC in DateTime's 64-bit binary form, which keeps Kind, as a decimal string; null
	/// stays null.
	/// </summary>
	public static string ToUTCBinary (DateTime? dt)
	{
		if (!dt.HasValue)
		{
			return null;
		}
		return dt.Value.ToUniversalTime().ToBinary().ToString();
	}
	
	/// <summary>
	/// Text that fails to parse, or parses to 0, gives null instead of a date.
	/// </summary>
	public static DateTime? FromUTCBinary(string binary)
	{
		long ltime = 0;
		if(!long.TryParse(binary, out ltime) || ltime == 0)
		{
			return null;
		}
		return DateTime.FromBinary(ltime);
	}

	/// <summary>
	/// Both times are compared in UTC; no value, or a time already past, gives 0.
	/// </summary>
	public static int RemainingSeconds(DateTime? dt)
	{
		if(!dt.HasValue)
		{
			return 0;
		}

		DateTime nowUtc = NowUtc;
		DateTime dtUtc = dt.Value.ToUniversalTime();
		if(dtUtc <= nowUtc)
		{
			return 0;
		}

		// Convert.ToInt32 rounds to nearest rather than truncating, so 90.6 seconds gives 91.
		return Convert.ToInt32((dtUtc - nowUtc).TotalSeconds);
	}
	#endregion
	#region Image
	/// <summary>
	/// Each overload starts its coroutine on GlobalGameObject; the Action&lt;T&gt; overloads wrap
	/// the callback so it receives the same target back.
	/// </summary>
	public static Coroutine LoadImage(string path, Image image)
	{
		return GlobalGameObject.Run(LoadImageCoroutine (path, image,null));
	}
	
	public static Coroutine LoadImage(string path, Image image, Action loaded)
	{
		return GlobalGameObject.Run(LoadImageCoroutine (path, image, loaded));
	}
	
	public static Coroutine LoadImage(string path, Image image, Action<Image> loaded)
	{
		return GlobalGameObject.Run(LoadImageCoroutine (path, image, () => {
			if (loaded != null)
			{
				loaded (image);
			}
		}));
	}
	
	public static Coroutine LoadImage(string path, SpriteRenderer image)
	{
		return GlobalGameObject.Run(LoadImageCoroutine (path, image, null));
	}
	
	public static Coroutine LoadImage(string path, SpriteRenderer image, Action loaded)
	{
		return GlobalGameObject.Run(LoadImageCoroutine (path, image, loaded));
	}
	
	public static Coroutine LoadImage(string path, SpriteRenderer image, Action<SpriteRenderer> loaded)
	{
		return GlobalGameObject.Run(LoadImageCoroutine (path, image, () => {
			if (loaded != null)
			{
				loaded (image);
			}
		}));
	}
	
	//load image with alpha 0
	public static Coroutine LoadImageAlpha0(string path, Image image)
	{
		return GlobalGameObject.Run(LoadImageAlpha0Coroutine (path, image, null));
	}
	
	public static Coroutine LoadImageAlpha0(string path, Image image, Action loaded)
	{
		return GlobalGameObject.Run(LoadImageAlpha0Coroutine (path, image, loaded));
	}
	
	public static Coroutine LoadImageAlpha0(string path, Image image, Action<Image> loaded)
	{
		return GlobalGameObject.Run(LoadImageAlpha0Coroutine (path, image, () => {
			if (loaded != null)
			{
				loaded (image);
			}
		}));
	}
	
	/// <summary>
	/// Clears alpha, waits one frame, then sets the target fully white and runs the callback.
	/// </summary>
	private static IEnumerator LoadImageCoroutine(string path, Image image, Action loaded)
	{
		image.color = new Color(1, 1, 1, 0);

		yield return null;
		image.color = UnityEngine.Color.white;
		
		if (loaded != null)
		{
			loaded ();
		}
	}
	
	private static IEnumerator LoadImageCoroutine(string path, SpriteRenderer image, Action loaded)
	{
		image.color = new Color(1, 1, 1, 0);
		
		yield return null;
		
		image.color = UnityEngine.Color.white;
		
		if (loaded != null)
		{
			loaded ();
		}
	}

	/// <summary>
	/// Same as LoadImageCoroutine, but the image stays fully transparent after the frame.
	/// </summary>
	private static IEnumerator LoadImageAlpha0Coroutine(string path, Image image, Action loaded)
	{
		image.color = new Color(1, 1, 1, 0);
		
		yield return null;
		
		if (loaded != null)
		{
			loaded ();
		}
	}
	#endregion
	
	/// <summary>
	/// Maps 0–255 channels to Unity's 0–1 floats; 51 becomes 0.2.
	/// </summary>
	public static Color Color(int r, int g, int b, int a)
	{
		return new Color((float)r / 255, (float)g / 255, (float)b / 255, (float)a / 255);
	}
	
	/// <summary>
	/// Trims slashes from both ends of each part before joining, so "a/", "/b/", "c" give "a/b/c".
	/// </summary>
	public static string CombinePaths(params string[] paths)
	{
		return string.Join("/", paths.Select(path=>path.TrimStart("/".ToCharArray()).TrimEnd("/".ToCharArray())).ToArray());
	}
	
	/// <summary>
	/// Result stays in [0, m) for positive m, unlike %: Mod(-1, 5) = (-1 + 5) % 5 = 4.
	/// </summary>
	public static int Mod(int x, int m) {
		return (x % m + m) % m;
	}
	
	
	/// <summary>
	/// Returns the text before the first slash, so "ui/icons/x" gives "ui"; a path with no slash
	/// comes back whole.
	/// </summary>
	public static string BundleName(string path)
	{
		if (path == null)
		{
			return null;
		}
		
		return path.Split('/')[0];
	}
	
	//encode string to MD5
	public static string CreateMD5(string input)
	{
	    // Use input string to calculate MD5 hash
	    MD5 md5 = System.Security.Cryptography.MD5.Create();
	    // ASCII encoding turns any non-ASCII character into '?' before hashing.
	    byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
	    byte[] hashBytes = md5.ComputeHash(inputBytes);
		
	    // Convert the byte array to hexadecimal string
	    StringBuilder sb = new StringBuilder();
	    for (int i = 0; i < hashBytes.Length; i++)
	    {
	        sb.Append(hashBytes[i].ToString("X2"));
	    }
	    return sb.ToString();
	}
	
	
	/// <summary>
	/// Replaces each {key} token in source with its provider's result, or NA when that result is
	/// null; a provider runs only when its token occurs in the original source.
	/// </summary>
	public static string Match(string source, Dictionary<string, Func<object>> data)
	{
		StringBuilder sb = new StringBuilder(source);
		foreach (KeyValuePair<string, Func<object>> pair in data)
		{
			string key = "{" + pair.Key + "}";
			if (source.Contains(key))
			{
				object obj = pair.Value();
				sb.Replace(key, obj == null ? "NA" : obj.ToString());
			}
		}
		
		return sb.ToString();
	}
	
	/// <summary>
	/// The CoroutineItem constructor starts the coroutine; pushing it under key lets Stop(key) end
	/// it.
	/// </summary>
	public static void Start(Func<IEnumerator> coroutine, string key, Action stopped)
	{
		Start(new CoroutineItem(coroutine, stopped), key);
	}
	
	public static void Start(CoroutineItem coroutine, string key)
	{
		Stack<CoroutineItem> stack = null;
		if (coroutines.ContainsKey(key))
		{
			stack = coroutines[key];
		}
		else
		{
			coroutines.Add(key, stack = new Stack<CoroutineItem>());
		}		
		stack.Push(coroutine);
	}
	
	/// <summary>
	/// Stops items newest first and runs each one's stopped action; an unknown key does nothing.
	/// </summary>
	public static void Stop(string key)
	{
		if (!coroutines.ContainsKey(key))
		{
			return;
		}
		
		Stack<CoroutineItem> stack = coroutines[key];
		while (stack.Count > 0)
		{
			stack.Pop().Stop();
		}
	}
	
	#region Delay
	public static IEnumerator Delay(float seconds, Action del)
	{
		IEnumerator routine = DelayCoroutine(seconds, del);
		GlobalGameObject.Run(routine);

		return routine;
	}
	#endregion
	
	#region Typing Text
	/// <summary>
	/// Outside chunk mode, the stop action writes the full text at once and then runs stopped, so
	/// an early stop still leaves the finished line.
	/// </summary>
	public static CoroutineItem TypeText(Text textField, string typeText, Action stopped, string staticText = "", bool sound = true, bool chunk = false, Action<int> chunked = null)
	{
		Action action = delegate {
			textField.text = staticText + typeText;
		};
		
		if (chunk)
		{
			action = delegate {
				textField.text = textField.text;
			};
		}
		
		if (stopped != null)
		{
			action += stopped;
		}
		
		return new CoroutineItem(()=>TypeTextCoroutine(textField, typeText, staticText, sound, stopped, chunk, chunked), action);
	}
	
	/// <summary>
	/// Clears the field, then adds one character every 0.036 s, so 20 characters take about 0.72 s.
	/// In chunk mode a newline drops the accumulated text, static prefix included, reports the
	/// chunk number starting from 1, and pauses an extra 0.8 s.
	/// </summary>
	private static IEnumerator TypeTextCoroutine(Text textField, string typeText, string staticText = "", bool sound = true, Action stopped = null, bool chunk = false, Action<int> chunked = null) {
		
		string displayText = staticText;
		float letterPause = 0.036f;
		int chunkNo = 0;
		
		textField.text = string.Empty;
		
		foreach (char ch in typeText.ToCharArray()) {
			displayText += ch.ToString();
			if (chunk && ch.ToString() == "\n")
			{
				displayText = string.Empty;
				++chunkNo;
				if (chunked != null)
				{
					chunked(chunkNo);
				}
				yield return new WaitForSeconds(0.8f);
			}
			else
			{
				textField.text = displayText;
			}
			yield return new WaitForSeconds(letterPause);
		}
		
		if (stopped != null)
		{
			stopped();
		}
	}
	#endregion
	
	private static IEnumerator DelayCoroutine(float seconds, Action del)
	{
		yield return new WaitForSeconds(seconds);
		del();
	}
}

/// <summary>
/// Creating an item starts it, because the factory is invoked and run on GlobalGameObject in the
/// constructor; Stop halts it and then runs stopped.
/// </summary>
public class CoroutineItem
{
	private IEnumerator coroutine;
	
	private Action stopped;
	
	public CoroutineItem (Func<IEnumerator> coroutine, Action stopped)
	{
		IEnumerator instance = coroutine();
		GlobalGameObject.Run(instance);
		this.coroutine = instance;
		this.stopped = stopped;
	}
	
	public void Stop ()
	{
		GlobalGameObject.Stop(this.coroutine);
		if (stopped != null) {
			stopped();
		}
	}
	
}
