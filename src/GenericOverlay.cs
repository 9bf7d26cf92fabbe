/*
 * Shows one popup child at a time inside a singleton overlay that acts as an action-queue item.
 * Show records the child as pending and queues a delegate on GhostBuster.SceneBase that calls Set
 * and hands back the overlay. When Run executes, it reparents the child under the overlay, fades
 * and scales it in, pauses the Timer, and waits for either the child's own queue item or a close
 * request. It then animates out. Complete returns the child to its old parent and sibling index,
 * resumes the Timer and raises OnClose.
 */
using UnityEngine;
using System.Collections;
using System;

public class GenericOverlay : MonoBehaviour, IActionQueueItem
{
	
	public static event Action OnClose;
	private int childSiblingIndex;
	private Transform childParent;
	private GameObject child;
	
	public CanvasGroup group;
	/// <summary>
	/// Set in Awake; every static member reaches the overlay through it.
	/// </summary>
	public static GenericOverlay self;
	
	private IActionQueueItem queueItem;
	
	public bool animating;
	
	private EffectsManager effectsManager;
	private bool hideOnClick;
	
	private static GameObject objectToDestroy;
	/// <summary>
	/// Child whose Show is queued but not yet Set. It blocks a repeated Show of the same child and
	/// makes CloseHandler ignore close requests meanwhile.
	/// </summary>
	private static GameObject pendingGameObject;
	
	private void Awake()
	{
		self = this;
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Records where the child lives so SetBack can restore it; a plain GameObject child has no
	/// queue item.
	/// </summary>
	public static void Set (GameObject child, float targetScale = 1.0f, bool hideOnClick = true)
	{
		pendingGameObject = null;
		GenericOverlay.self.queueItem = null;
		GenericOverlay.self.child = child;
		GenericOverlay.self.targetScale = targetScale;
		GenericOverlay.self.hideOnClick = hideOnClick;
		GenericOverlay.self.childParent = child.transform.parent;
		GenericOverlay.self.childSiblingIndex = child.transform.GetSiblingIndex();
	}
	
	/// <summary>
	/// A child that implements IActionQueueItem becomes the item Run waits on.
	/// </summary>
	public static void Set (MonoBehaviour child, float targetScale = 1.0f, bool hideOnClick = true)
	{
		Set (child.gameObject, targetScale, hideOnClick);
		GenericOverlay.self.queueItem = child as IActionQueueItem;
	}
	
	public static void Show (GameObject child, float targetScale = 1.0f, bool hideOnClick = true)
	{
		if (child == pendingGameObject)
		{
			return;
		}
		
		pendingGameObject = child;
		GhostBuster.SceneBase.Add (delegate {
			Set (child, targetScale, hideOnClick);
			return GenericOverlay.self;
		});
	}
	
	public static void Show (MonoBehaviour child, float targetScale = 1.0f, bool hideOnClick = true)
	{
		if (child.gameObject == pendingGameObject)
		{
			return;
		}
		
		pendingGameObject = child.gameObject;
		GhostBuster.SceneBase.Add (delegate {
			Set (child, targetScale, hideOnClick);
			return GenericOverlay.self;
		});
	}

	/// <summary>
	/// Adds a CanvasGroup for the fade, which SetBack removes. SizeIn with −30 grows the child from
	/// 70% of targetScale over 0.5 s while the overlay fades 0 → 1.
	/// </summary>
	private void Animate()
	{
		iTween.Stop (child);
		child.SetActive (true);

		child.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		CanvasGroup childCanvasGroup = child.AddComponent<CanvasGroup>();
	
		effectsManager = child.GetComponent<EffectsManager>();
		if (effectsManager == null)
		{
			effectsManager = child.AddComponent<EffectsManager>();
		}
		effectsManager.TYPE = EffectsObjectType.IMAGE;
		effectsManager.FadeIn(0.5f, 0.0f);
		effectsManager.SizeIn(-30.0f, 0.5f, targetScale);

		GhostBuster.Model.Sound.PopupAudio();
		
		group.alpha = 0.0f;
		iTween.Stop(gameObject);
		iTween.ValueTo (gameObject, iTween.Hash ("from", group.alpha, "to", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "setAlpha", "oncomplete", "SetAlphaComplete"));
	}
	
	private void SetAlphaComplete ()
	{
		animating = false;
	}
	
	/// <summary>
	/// Undoes Run's reparenting and the added components, destroys any object passed to Hide, and
	/// resumes the Timer.
	/// </summary>
	private void SetBack()
	{
		animating = false;
		iTween.Stop (child);
		Destroy (child.GetComponent<CanvasGroup> ());
		Destroy (child.GetComponent<iTween> ());
		if (objectToDestroy != null)
		{
			Destroy (objectToDestroy);
		}
		child.SetActive (false);
		child.transform.SetParent (childParent);
		child.transform.localScale = Vector3.one;
		child.transform.SetSiblingIndex (childSiblingIndex);
		child = null;
		childParent = null;
		childSiblingIndex = -1;
		
	
		gameObject.SetActive (false);

		Timer.ProceedFromGenericOverlay ();
	}
	
	private void setAlpha(float newAlpha)
	{
		group.alpha = newAlpha;
	}

	/// <summary>
	/// Forces the close path even for popups set with hideOnClick false; the sound plays only when
	/// the overlay is fully visible.
	/// </summary>
	public static void Hide ()
	{
		GenericOverlay.self.hideOnClick = true;
		GenericOverlay.self.animating = false;
		GenericOverlay.self.CloseHandler ();
		if (GenericOverlay.self.group != null && GenericOverlay.self.group.alpha == 1.0f)
		{
			GhostBuster.Model.Sound.PopupAudio();
		}
	}
	public static void Hide (GameObject o)
	{
		GenericOverlay.self.hideOnClick = true;
		GenericOverlay.self.animating = false;
		objectToDestroy = o;
		GenericOverlay.self.CloseHandler ();
		if (GenericOverlay.self.group != null && GenericOverlay.self.group.alpha == 1.0f)
		{
			GhostBuster.Model.Sound.PopupAudio();
		}
	}	
	
	public static bool isShowing
	{
		get
		{
			if (self != null)
			{
				return self.gameObject.activeSelf;
			}
			
			return false;
		}
	}
	public static Transform Parent
	{
		get
		{
			return self.gameObject.transform.parent;
		}
	}
	public static int GetSiblingIndex
	{
		get
		{
			return self.gameObject.transform.GetSiblingIndex();
		}
	}

	/// <summary>
	/// Ends Run's wait loop and stops the child's queue item; this is ignored while a Show is
	/// pending or hideOnClick is off.
	/// </summary>
	public void CloseHandler ()
	{
		if (GenericOverlay.pendingGameObject != null)
		{
			return;
		}
		if (hideOnClick)
		{
			wait = false;
			if (queueItem != null)
			{
				queueItem.Stop ();
				queueItem = null;
			}
		}
	}
	
	private bool wait;
	private float targetScale = 1.0f;

	public void Complete ()
	{
		SetBack ();
		if (OnClose != null)
		{
			OnClose();
		}
	}
	
	/// <summary>
	/// With a queue item, its run replaces the close wait; otherwise the loop polls each frame
	/// until CloseHandler clears wait. The last loop ends when Complete's SetBack clears animating
	/// after the 0.5 s fade-out.
	/// </summary>
	public IEnumerator Run ()
	{
		wait = true;
		animating = true;
		child.transform.SetParent (gameObject.transform);
		gameObject.SetActive (true);
		Animate ();

		Timer.StopForGenericOverlay ();
		if (queueItem != null)
		{
			yield return GlobalGameObject.Run (queueItem.Run ());
			wait = false;
		}
		while (wait)
		{
			yield return null;
		}
		
		animating = true;
		effectsManager.FadeOut(0.5f);
		effectsManager.SizeOut (-30.0f, 0.5f);
		iTween.ValueTo (gameObject, iTween.Hash ("from", group.alpha, "to", 0.0f, "time", 0.5f, 
		                                         "easetype", iTween.EaseType.linear, "onupdate", "setAlpha", "oncomplete", "Complete"));
		while (animating)
		{
			yield return null;
		}
	}
	
	public void Stop ()
	{
		Hide ();
	}
}
