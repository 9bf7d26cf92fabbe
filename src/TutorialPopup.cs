/*
 * Shows one tutorial message at a time as a queue item through a single static instance. Callers
 * hand a factory to an ActionQueue or SceneBase; the factory calls Set to load text and pointer
 * data and returns the instance, whose Run then lays out and shows the popup. Run starts a pulsing
 * animation, waits until Close or Stop clears wait, then plays a fade-and-shrink close and returns
 * only after it ends. Pulsing nudges the group sideways when a pointer is needed and otherwise
 * scales and rocks the popup through iTween calls to setScale. The EffectsManager used for fades
 * is added on enable and destroyed on disable.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using GhostBuster;

public class TutorialPopup : MonoBehaviour,IActionQueueItem {
	/// <summary>
	/// Assigned in Awake; every static method goes through it, so the popup must have woken first.
	/// </summary>
	public static TutorialPopup self;
	public GameObject group;
	public GameObject popup;
	public Text instructions;
	public Image pointer;
	/// <summary>
	/// Multiplies the sideways nudge in Pulsate; ShowPopup resets it to 0.
	/// </summary>
	private int pointerDirection;
	public bool pointerNeeded;
	private EffectsManager effectsManager;
    private string message;
    private GameObject target;
    private Vector2 pointerPosition;
    private float pointerRotation;
	private bool closing;
	private bool wait;
	private float showPopupTime=0.5f;
	private float hidePopupTime=0.3f;
	private float pulseTime=0.5f;
	private float scalePulseTime=0.8f;
	/// <summary>
	/// Flipped at the start of each scale cycle, so the first cycle rocks with +1 and the next with
	/// -1.
	/// </summary>
	private int sign=-1;

	void Awake(){
		self=this;
	}

	void OnEnable(){
		if(effectsManager == null){
			effectsManager = group.AddComponent<EffectsManager>();
			effectsManager.TYPE = EffectsObjectType.IMAGE;
		}
	}
	
	void OnDisable(){
		if(effectsManager != null){
			Destroy(effectsManager);
			effectsManager = null;
		}
	}

    /// <summary>
    /// A null message returns false, and the Show factories then return null instead of the popup;
    /// pointer fields are left from the previous call.
    /// </summary>
    public static bool Set(string message, GameObject target = null)
    {
        if (message == null)
        {
            return false;
        }

        self.message = message;
        self.target = target;
        return true;
    }

    public static bool Set(string message, Vector2 pointerPosition, float pointerRotation)
    {
        if (message == null)
        {
            return false;
        }

        self.message = message;
        self.pointerPosition = pointerPosition;
        self.pointerRotation = pointerRotation;
        return true;
    }

    /// <summary>
    /// message is a delegate, so the text is read only when the queue calls the factory, not when
    /// Show is called.
    /// </summary>
    public static bool Show(ActionQueue queue, Func<string> message, GameObject target = null)
    {
        queue.Add( () => { 
			if (!Set(message(), target))
			{
				return null;
			}
            return TutorialPopup.self;
        }, null);
        return true;
    }

    public static bool Show(Func<string> message, GameObject target = null)
    {
        SceneBase.Add(() =>
        {
            if (!Set(message(), target))
            {
                return null;
            }
            return TutorialPopup.self;
        }, null);
        return true;
    }

    public static bool Show(Func<string> message, Vector2 pointerPosition, float pointerRotation)
    {
        SceneBase.Add(() =>
        {
            if (!Set(message(), pointerPosition, pointerRotation))
            {
                return null;
            }
            return TutorialPopup.self;
        }, null);
        return true;
    }
	public static void Close(){
		// Only clears wait; Run notices on its next frame and starts closing.
		self.wait=false;
	}

	void ShowPopup(){
		
		RectTransform groupRectTransform = group.GetComponent<RectTransform>();
		RectTransform popupRectTransform = popup.GetComponent<RectTransform>();
        RectTransform instructionsRectTransform = instructions.GetComponent<RectTransform>();
        RectTransform pointerRectTransform = pointer.GetComponent<RectTransform>();

		groupRectTransform.anchoredPosition= Vector2.zero;
		popupRectTransform.anchoredPosition = Vector2.zero;
		pointerRectTransform.anchoredPosition = Vector2.zero;
		instructions.text = message;

		// Keeps the text width and takes the height the text needs; the popup adds 40 to each
		// side, e.g. 300 by 120 text gives a 340 by 160 popup.
		instructionsRectTransform.sizeDelta = 
			new Vector2(instructionsRectTransform.rect.width,
			            instructions.preferredHeight);

		popupRectTransform.sizeDelta = 
			new Vector2(instructionsRectTransform.rect.width+40,
			            instructionsRectTransform.rect.height+40);

		popup.SetActive(true);

		pointerDirection=0;
		if(pointerNeeded){
            pointerRectTransform.anchoredPosition = pointerPosition;
            pointer.transform.rotation = Quaternion.Euler(0, 0, pointerRotation);
		}

		pointer.gameObject.SetActive(pointerNeeded);
	}

	IEnumerator Pulsate(){

		effectsManager.FadeIn(showPopupTime);
		effectsManager.SizeIn(-30f,showPopupTime,1f);
		// Pulsing starts only after the fade-in time has passed.
		yield return new WaitForSeconds(showPopupTime);
		if (pointerNeeded){
			// Each pointer cycle takes two pulseTime plus 0.1 waits, 1.2 seconds, and wait is
			// checked only between cycles.
			while (wait){
				iTween.MoveBy(group,iTween.Hash("x",10f*pointerDirection,"easeType",iTween.EaseType.spring,"time",pulseTime));
				yield return new WaitForSeconds(pulseTime+0.1f);
				iTween.MoveBy(group,iTween.Hash("x",-10f*pointerDirection,"easeType",iTween.EaseType.spring,"time",pulseTime));
				yield return new WaitForSeconds(pulseTime+0.1f);
			}
		}else{
			while (wait){
				sign*=-1;
				iTween.ValueTo(gameObject,iTween.Hash("from",new Vector3(1,1,1),"to",new Vector3(0.95f,0.95f,1),"time",scalePulseTime,"easetype",iTween.EaseType.linear,"onupdate","setScale"));
				yield return new WaitForSeconds(scalePulseTime);
				iTween.ValueTo(gameObject,iTween.Hash("from",new Vector3(0.95f,0.95f,1),"to",new Vector3(1,1,1),"time",scalePulseTime,"easetype",iTween.EaseType.linear,"onupdate","setScale"));
				yield return new WaitForSeconds(scalePulseTime);
			}
		}


	}

	void setScale(Vector3 vec){
		// Ignores iTween updates that arrive while closing so they cannot undo the scale reset.
		if(closing){
			return;
		}
		popup.transform.localScale=vec;
		// Tilt grows with the shrink, e.g. scale 0.95 gives (1 - 0.95) times 40, which is 2
		// degrees, in the direction of sign.
		popup.transform.localRotation= Quaternion.Euler(0,0,(1-vec.x)*40*sign);
	}
	IEnumerator ClosePopupCoroutine(){
		closing=true;
		iTween.Stop(popup);
		iTween.Stop(pointer.gameObject);
		iTween.Stop(gameObject);
		popup.transform.localScale = Vector3.one;
		instructions.transform.localScale = Vector3.one;
		instructions.transform.SetParent(popup.transform);
		effectsManager.TYPE = EffectsObjectType.IMAGE;
		effectsManager.FadeOut(hidePopupTime);
		effectsManager.SizeOut(-30f,hidePopupTime);
		yield return new WaitForSeconds(hidePopupTime+0.1f);
		popup.SetActive(false);
		pointer.gameObject.SetActive(false);
		closing=false;
	}


	public IEnumerator Run(){
		wait = true;		
		ShowPopup();

		 Coroutine pulsate = StartCoroutine(Pulsate());

		while(wait){
			yield return null;
		}

		

		// Pulsing is stopped before the close animation so its tweens stop being restarted.
		StopCoroutine(pulsate);
		StartCoroutine(ClosePopupCoroutine());
		// Run ends only after the close finishes, so whoever runs the popup cannot move on while
		// it is still hiding.
		while(closing){
			yield return null;
		}

	}
	/// <summary>
	/// Part of the queue item contract; it ends the popup the same way as Close.
	/// </summary>
	public void Stop(){
		Close();
	}
}
