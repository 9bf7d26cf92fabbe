/*
 * Runs iTween value tweens on its own GameObject to animate UI images and sprites: scale pops,
 * fades, a looping glow, random fill reveals, bounces, counting score text and a distance-driven
 * pulse. Each effect stores its target in a field and starts a tween. iTween then calls private
 * methods by name on each update and on completion, so renaming a callback silently breaks its
 * effect. TYPE picks whether alpha goes through a CanvasGroup (IMAGE) or a SpriteRenderer colour.
 * The static OnPopupShown and OnFadeOut fire when any instance finishes a size-in or fade-out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EffectsManager : MonoBehaviour
{
	/// <summary>
	/// Chooses the fade path and scale base; the fade code treats anything but IMAGE as a sprite.
	/// </summary>
	public EffectsObjectType TYPE;
	public static System.Action OnPopupShown;
	public static System.Action OnFadeOut;
	/// <summary>
	/// Shared by the glow tweens, which change only its alpha, so glowing images are tinted white.
	/// </summary>
	private Color color = Color.white;
	
	// Glow Effects
	private Image glowImage;
	private Image[] glowImages;	
	
	//Water Fill
	public System.Action OnPickerShown;
	private Image showUp;
	
	//BounceUp
	private GameObject bounceUp;
	
	//ScoreUp
	private Text scoreText;
	private Text scoreText1;
	
	//AlphaPulsate
	public Image pulsateImage;
	private float pulsateSpeed;
	
	
	#region Common Methods
	/// <summary>
	/// Scale starts 20% above target and eases down in 0.2 s (target 1 starts at 1.2), alpha fades
	/// in over 0.1 s, and the glow starts, which needs a child named Glow with an Image.
	/// </summary>
	public void In(float targetScale = 1.0f)
	{
		gameObject.SetActive (true);
		SizeIn (20.0f, 0.2f, targetScale);
		FadeIn (0.1f);
		GlowUp (gameObject);
	}
	
	/// <summary>
	/// Scale grows 20% over 0.2 s while alpha fades over 0.3 s; the size-out completion deactivates
	/// the object.
	/// </summary>
	public void Out()
	{
		gameObject.SetActive (true);
		SizeOut (20.0f, 0.2f);
		FadeOut (0.3f);
	}
	
	#endregion
	
	#region Glow Make Object Glow
	public void GlowUp(Image image)
	{
		glowImage = image;
		GlowIn (1.5f, 0.0f, 1.0f, 1.0f);
	}
	
	public void GlowUp(Image[] mglowImages)
	{
		glowImages = mglowImages;
		GlowIn (1.5f, 0.0f, 1.0f, 1.0f);
	}
	
	public void GlowUp(GameObject glowParent)
	{
		glowImage = glowParent.transform.FindChild ("Glow").GetComponent<Image>();
		GlowIn (1.5f, 0.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Sets the starting alpha on every glow target, then tweens it linearly after delay.
	/// setGlowComplete restarts the tween each time it ends: the first run goes 0 to 1 after 1 s,
	/// then it swings 1 to 0.5 and 0.5 to 1, 1.5 s each after a 0.2 s pause.
	/// </summary>
	public void GlowIn(float time, float from, float to, float delay)
	{
		gameObject.SetActive (true);

		color.a = from;
		if (glowImage != null)
		{			
			glowImage.color = color;			
		}
		if (glowImages != null)
		{
			for (int i = 0; i < glowImages.Length; ++i)
			{
				glowImages[i].color = color;
			}
		}
		
		iTween.ValueTo (gameObject, iTween.Hash ("from", from, "to", to,"time", time, "easetype", iTween.EaseType.linear,
		                                         "delay", delay, "onupdate", "setGlow", "oncomplete", "setGlowComplete"));
	}
	
	private void setGlow(float newAlpha)
	{
		color.a = newAlpha;

		if (glowImage != null)
		{			
			glowImage.color = color;
		}
		if (glowImages != null)
		{
			for (int i = 0; i < glowImages.Length; ++i)
			{
				glowImages[i].color = color;
			}
		}
	}
	
	private void setGlowComplete()
	{
		// Picks the next direction from the alpha the last update left.
		if (color.a == 1f)
		{
			GlowIn (1.5f, 1.0f, 0.5f, 0.2f);
		} 
		else 
		{
			GlowIn (1.5f, 0.5f, 1.0f, 0.2f);
		}
	}
	
	#endregion
	
	#region Size In Animation
	/// <summary>
	/// Scale starts percen percent away from the target and eases to it: percen 20 with target 1
	/// runs 1.2 → 1, and −30 runs 0.7 → 1. SPRITE ignores targetScale and uses 100, so 20 runs 120
	/// → 100.
	/// </summary>
	public void SizeIn(float percen, float time, float targetScale = 1f)
	{
		gameObject.SetActive (true);

		float scale = targetScale;
		if (TYPE == EffectsObjectType.SPRITE)
		{
			scale = 100;
		}
		float startScale = scale + scale * (percen / 100.0f);
		iTween.ValueTo (gameObject, iTween.Hash ("from", new Vector3 (startScale, startScale, 1.0f), "to", new Vector3 (scale, scale, 1.0f), 
		                                         "time", time, "easetype", iTween.EaseType.easeOutQuint, "onupdate", "setScale", "oncomplete", "sizeInComplete"));
	}
	#region Size In Callbacks
	/// <summary>
	/// Fires the static OnPopupShown for whichever instance finished scaling in.
	/// </summary>
	private void sizeInComplete()
	{
		if (OnPopupShown != null)
		{
			OnPopupShown();
		}
	}
	#endregion
	#endregion
	#region Size Out Animation
	/// <summary>
	/// Scales outward from the base (1, or 100 for SPRITE) by percen percent; a negative percen
	/// shrinks, so −30 runs 1 → 0.7.
	/// </summary>
	public void SizeOut(float percen, float time)
	{
		gameObject.SetActive (true);

		int scale = 1;
		if (TYPE == EffectsObjectType.SPRITE)
		{
			scale = 100;
		}
		float targetScale = scale + scale * (percen / 100.0f);
		iTween.ValueTo (gameObject, iTween.Hash ("from", new Vector3 (scale, scale, 1.0f), "to", new Vector3 (targetScale, targetScale, 1.0f), 
		                                         "time", time, "easetype", iTween.EaseType.easeOutQuint, "onupdate", "setScale", "oncomplete", "setScaleComplete"));
	}
	#region Set Scale in Size In Out
	private void setScale(Vector3 vec)
	{
		gameObject.transform.localScale = vec;
	}
	
	/// <summary>
	/// Hides the object and stops its tweens once scaling out ends.
	/// </summary>
	private void setScaleComplete()
	{
		gameObject.SetActive (false);
		iTween.Stop (gameObject);
		if (TYPE == EffectsObjectType.SPRITE)
		{
			iTween.Stop (gameObject);
		}
	}
	
	#endregion
	#endregion
	
	#region FadeIn Animation
	/// <summary>
	/// Resets alpha to 0 first so the fade always starts invisible; for IMAGE a CanvasGroup must be
	/// present here.
	/// </summary>
	public void FadeIn(float time, float delay = 0)
	{
		gameObject.SetActive (true);
		if (TYPE == EffectsObjectType.IMAGE)
		{
			gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
		}
		else 
		{
			gameObject.GetComponent<SpriteRenderer> ().color = new Color (255, 255, 255, 0.0f);
		}
		
		iTween.ValueTo (gameObject, iTween.Hash ("from",0.0f, "to", 1.0f, "time", time, "easetype", iTween.EaseType.linear, "delay", delay, "onupdate", "setAlpha"));
	}
	#endregion
	#region FadeOut Animation
	public void FadeOut(float time)
	{
		gameObject.SetActive (true);
		if (TYPE == EffectsObjectType.IMAGE)
		{
			CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
			if (group != null)
			{
				group.alpha = 1.0f;
			}
		}
		else 
		{
			gameObject.GetComponent<SpriteRenderer> ().color = new Color (255, 255, 255, 1.0f);
		}
		
		iTween.ValueTo (gameObject, iTween.Hash ("from",1.0f, "to", 0.0f, "time", time, "easetype", iTween.EaseType.linear, 
		                                         "onupdate", "setAlpha", "oncomplete", "FadeOutComplete"));
	}
	#region FadeOut Callback
	private void FadeOutComplete()
	{
		if (OnFadeOut != null)
		{
			OnFadeOut();
		}
	}
	#endregion
	#endregion
	#region ALPHA UPDATE
	/// <summary>
	/// Per-update fade callback that routes alpha by TYPE, as FadeIn does.
	/// </summary>
	private void setAlpha(float newAlpha)
	{
		if (TYPE == EffectsObjectType.IMAGE)
		{
			CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
			if (group != null)
			{
				group.alpha = newAlpha;
			}
		}
		else 
		{
			gameObject.GetComponent<SpriteRenderer> ().color = new Color (255, 255, 255, newAlpha);
		}
	}
	#endregion
	
	#region WATER FILL
	/// <summary>
	/// Random.Range(0, 10) returns 0–9, so 0–5 gives a vertical fill (6 in 10) and 6–9 a radial one
	/// whose direction is chosen the same way; the fill then runs from 0 to 1 over 1 s.
	/// </summary>
	public void ShowUp(Image image)
	{
		gameObject.SetActive (true);
		showUp = image;
		
		int fillType = Random.Range (0, 10);
		if (fillType <= 5)
		{
			image.fillMethod = Image.FillMethod.Vertical;
		}
		else 
		{
			image.fillMethod = Image.FillMethod.Radial360;
			
			int val = Random.Range (0, 10);
			if (val <= 5)
			{
				image.fillClockwise = true;
			}
			else 
			{
				image.fillClockwise = false;
			}
		}
		
		image.fillAmount = 0.0f;
		ShowIn (1.0f, 0.0f, 1.0f);
	}
	
	private void ShowIn(float time, float from, float to)
	{
		gameObject.SetActive (true);
		
		iTween.ValueTo (gameObject, iTween.Hash ("from", from, "to", to, "time", time, "easetype", iTween.EaseType.linear,
		                                         "onupdate", "setFill", "oncomplete", "setFillComplete"));
	}
	#region Show Callbacks
	/// <summary>
	/// Stops every tween on this object if no fill target is set.
	/// </summary>
	private void setFill(float value)
	{
		if (showUp != null)
		{
			showUp.fillAmount = value;
		}
		else 
		{
			iTween.Stop (gameObject);
		}
	}
	
	private void setFillComplete()
	{
		iTween.Stop (gameObject);
	}
	#endregion
	#endregion
	
	#region BounceUp Effect
	/// <summary>
	/// A GameObject starts 10% larger for 0.25 s; an Image or Button starts 50% larger (1.5 → 1)
	/// for 0.5 s. Each eases out with a bounce.
	/// </summary>
	public void BounceUp(GameObject go)
	{
		bounceUp = go;
		BounceIn (10.0f, 0.25f);
	}
	
	public void BounceUp(Image image)
	{
		bounceUp = image.gameObject;
		BounceIn (50.0f, 0.5f);
	}
	
	public void BounceUp(Button button)
	{
		bounceUp = button.gameObject;
		BounceIn (50.0f, 0.5f);
	}
	
	private void BounceIn(float percen, float time)
	{
		gameObject.SetActive (true);

		int scale = 1;
		float startScale = scale + scale * (percen / 100.0f);
		iTween.ValueTo (gameObject, iTween.Hash ("from", new Vector3 (startScale, startScale, 1.0f), "to", new Vector3 (scale, scale, 1.0f), 
		                                         "time", time, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "setBounce", "oncomplete", "bounceInComplete"));
	}
	#region Bounce In Callbacks
	/// <summary>
	/// Applies the tweened scale to the stored target, not to this object.
	/// </summary>
	private void setBounce(Vector3 vec)
	{
		if (bounceUp != null)
		{
			bounceUp.transform.localScale = vec;
		}
	}
	#endregion
	#endregion
	
	#region ScoreUp Effect
	/// <summary>
	/// Shows from at once, then counts to to over 0.5 s; setScore rounds each float step to a whole
	/// number.
	/// </summary>
	public void ScoreUp(Text txtfield, int from, int to)
	{
		scoreText = txtfield;
		scoreText.text = from.ToString ();
		ScoreIn (from, to, 0.5f);
	}
	
	public void ScoreIn(int from, int to, float time)
	{
		gameObject.SetActive (true);
		iTween.ValueTo (gameObject, iTween.Hash ("from", from, "to", to, "time", time, "easetype", iTween.EaseType.linear,
		                                         "onupdate", "setScore", "oncomplete", "scoreUpComplete"));
	}
	#region ScoreUp Callback
	private void setScore(float no)
	{
		if (scoreText != null)
		{
			scoreText.text = Mathf.RoundToInt (no).ToString ();
		}
	}
	#endregion
	#endregion
	
	#region ScoreUp1 Effect
	/// <summary>
	/// Same as ScoreUp but writes through its own field, so a second text can be driven.
	/// </summary>
	public void ScoreUp1(Text txtfield, int from, int to)
	{
		scoreText1 = txtfield;
		scoreText1.text = from.ToString ();
		ScoreIn1 (from, to, 0.5f);
	}
	
	public void ScoreIn1(int from, int to, float time)
	{
		gameObject.SetActive (true);
		iTween.ValueTo (gameObject, iTween.Hash ("from", from, "to", to, "time", time, "easetype", iTween.EaseType.linear,
		                                         "onupdate", "setScore1", "oncomplete", "scoreUpComplete1"));
	}
	#region ScoreUp Callback
	private void setScore1(float no)
	{
		if (scoreText1 != null)
		{
			scoreText1.text = Mathf.RoundToInt (no).ToString ();
		}
	}
	#endregion
	#endregion
	
	#region Alpha Ping Pong
	/// <summary>
	/// Only distances in 0–300 show the pulse; other distances, or a missing image, clear the fill.
	/// Tween time is dist / 300, so a closer distance pulses faster (150 gives 0.5 s). A tween
	/// starts only when this object has no iTween component, so repeated calls do not stack tweens.
	/// </summary>
	public void AlphaPulsate (float dist)
	{
		if (dist > 300 || dist < 0 || pulsateImage == null) {
			if (pulsateImage != null) {
				pulsateImage.fillAmount = 0;
			}
			return;
		}
		pulsateSpeed = (dist / 300);
		pulsateImage.fillAmount = 1;
		
		if (gameObject.GetComponent<iTween> () == null) 
		{
			iTween.ValueTo (gameObject, iTween.Hash ("from", 0.0f, "to", 1, "time", pulsateSpeed, 
			                                         "easetype", iTween.EaseType.linear, "onupdate", "setAlphaPulsate"));	
		}
	}
	
	/// <summary>
	/// Same as the one-argument overload, with nearDist in place of 300.
	/// </summary>
	public void AlphaPulsate (float dist, float nearDist) 
	{
		
		if (dist > nearDist || dist < 0 || pulsateImage == null) {
			if (pulsateImage != null) {
				pulsateImage.fillAmount = 0;
			}
			return;
		}
		pulsateSpeed = (dist / nearDist);
		pulsateImage.fillAmount = 1;	
		
		if (gameObject.GetComponent<iTween> () == null) 
		{
			iTween.ValueTo (gameObject, iTween.Hash ("from", 0.0f, "to", 1, "time", pulsateSpeed, 
			                                         "easetype", iTween.EaseType.linear, "onupdate", "setAlphaPulsate"));	
		}
	}
	
	/// <summary>
	/// Alpha follows the tween; the green channel carries the last pulse time.
	/// </summary>
	private void setAlphaPulsate (float newAlpha) 
	{
		if (pulsateImage != null) 
		{
			pulsateImage.color = new Color (255, pulsateSpeed, 0, newAlpha);
		}
	}
	#endregion
}
