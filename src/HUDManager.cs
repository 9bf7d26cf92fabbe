/*
 * Runs the in-game HUD. Each hit fades in a blood overlay, lowers health to a floor of 6 and
 * animates the health bar. Reaching that floor starts the lose sequence when the fade ends. Pause,
 * settings and share pause the game and the Timer, and the pause panel slides in and out with
 * LeanTween. OnEnable subscribes to the share, overlay-close and alert events and OnDisable
 * removes them; overlay close and alert finish both resume play. SwitchCamera restarts the Vuforia
 * camera facing the other way.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GhostBuster;
using UnityEngine.SceneManagement;
using Vuforia;

public class HUDManager : MonoBehaviour {

	public GameObject GameControls;
	public Exploder exploder;
	public CanvasGroup blood;
	public HealthBar healthBar;
	public System.Action OnLose;

	public Canvas canvas;
	public Button BackButton;
	public Button PauseButton;
	public Button ShareButton;
	public Button SwitchCameraButton;

	public RectTransform PausePanel;
	public RectTransform PauseBlocker;
	public GameObject SettingsPopup;

	public GameObject PauseIcon;
	public GameObject PlayIcon;

	public Image ARModeButtonImage;

	public GameObject TitleTextGO;

	/// <summary>
	/// Set from a hit until its fade completes; together with the health floor it stops repeated
	/// hits after health reaches 6.
	/// </summary>
	bool showingBlood;
	bool pausing;

	#region Unity Functions

	void OnEnable() {

		FacebookManager.OnShareComplete+= OnShareComplete;
		GenericOverlay.OnClose += OverlayOnClose;
		NativeAlertListener.onFinish += OnAlertFinish;
		ChangeARButtonColor();
	}

	void OnDisable()
    {
	   	FacebookManager.OnShareComplete -= OnShareComplete;
		GenericOverlay.OnClose -= OverlayOnClose;
		NativeAlertListener.onFinish -= OnAlertFinish;

	}

	void OnAlertFinish(string clickedBtn)
	{
		ResumeHandler();
	}

	void OverlayOnClose()
	{
		ResumeHandler();
	}

	void Start () {
		SwitchCameraButton.interactable = GameManager.AR;
	}

	void OnShareComplete()
	{
		GenericOverlay.Hide();
	}

	void ChangeARButtonColor()
	{
		if (Model.Sound.On)
		{
			ARModeButtonImage.color = Color.white;
		}
		else
		{
			ARModeButtonImage.color = new Color(0, 0, 0, 0.5f);
		}
	}

	#endregion

	#region Public Functions
	public void ShowWin()
	{
		TutorialPopup.Close();
		GameManager.gameStarted = false;
		UI.Win();

	}

	public void ShowLose()
	{
		TutorialPopup.Close();
		GameManager.gameStarted = false;
		UI.Fail();
	}

	public void UpdateHealth (float percen) {
		healthBar.UpdateHealth(percen);
	}

	public void ShareHandler()
	{
		// Records network reachability before sharing, then pauses the game and the timer while
		// the share runs.
		Model.SetOnline((Application.internetReachability != NetworkReachability.NotReachable));
		FacebookManager.Self.ShareScreenShot();
		GameManager.Paused = true;
		if (!Timer.Paused) {
			Timer.TogglePause ();
		}
	}

	public void ShowBlood(float hurt = 15){

	
		// Once health sits at the floor and a fade is still running, further hits are ignored so
		// the lose sequence is not restarted.
		if(showingBlood && Model.Health <= 6)
			return;

		showingBlood = true;
		blood.alpha = 1;

		// Health is clamped at 6, which FadeComplete treats as lost. For example, health 20 with
		// the default hurt of 15 gives 5, which is stored as 6.
		Model.Health -=hurt;
		if(Model.Health <= 6)
			Model.Health = 6;

		iTween.Stop(this.gameObject);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", "FadeUpdate", "time", 2f, "oncomplete", "FadeComplete", "easeType", iTween.EaseType.easeOutExpo));
		UpdateHealth (Model.Health);

		LeanTween.delayedCall(0.3f, ()=> Model.Sound.PainAudio());
	}

	public void Explode(Vector3 pos, Color color)
	{
		exploder.Show(pos, color);
	}
	#endregion

	#region Private Functions
	void FadeUpdate(float alpha) {
		blood.alpha = alpha;
	}

	void FadeComplete() {


		// The overlay snaps to 0 and rises to 0.8, and the game and timer stop. OnLose fires at
		// once, while the lose screen waits 4.6 seconds and appears only if the GhostBusterAR
		// scene is still active.
		if (Model.Health <= 6) {		
			blood.alpha = 0;
			LeanTween.alphaCanvas(blood, 0.8f, 1f).setEase(LeanTweenType.easeOutExpo);
			GameManager.gameStarted = false;
			if(!Timer.Paused)
			{
				Timer.TogglePause();
			}
			Model.Sound.LoseAudio();

		
			LeanTween.delayedCall(4.6f, ()=> { if(SceneManager.GetActiveScene().name.Equals("GhostBusterAR")) ShowLose(); });
			if( OnLose != null ) OnLose();


			
		}
		showingBlood = false;

	}
	#endregion

	#region Back, Pause, Setting, Resume, Camera

	public void BackHandler()
	{
			TutorialPopup.Close();
			UI.LevelSelection();
	}

	bool isTouchInButton(Button btn, Vector3 pos)
	{
		if(RectTransformUtility.RectangleContainsScreenPoint(btn.GetComponent<RectTransform>(), pos, canvas.worldCamera))
		{
			return true;
		}
		return false;

	}

	/// <summary>
	/// Tells callers whether a screen position lies over the back, pause, switch camera or share
	/// button, measured with the canvas world camera.
	/// </summary>
	public bool isTouchInButtons (Vector3 pos)
	{

		return 
			isTouchInButton(BackButton, pos) || 
			isTouchInButton(PauseButton, pos) ||
			isTouchInButton(SwitchCameraButton, pos) ||
			isTouchInButton(ShareButton, pos);
	}

	public void TogglePauseHandler(bool unpause = true)
	{

		if (pausing)
			return;

		// A visible pause icon means the game is running, so this branch pauses it and slides the
		// panel to y 0.
		if (PauseIcon.activeSelf) {
			GameManager.Paused = true;
			if(!Timer.Paused)
			{
				Timer.TogglePause();

			}
			LeanTween.moveY(PausePanel, 0, 0.5f)
				.setOnStart(() =>
				{
					pausing = true;
				})
				.setOnComplete(() =>
				{
					pausing = false;
				});

			LeanTween.alpha(PauseBlocker, 0.5f,0.5f);
			PauseBlocker.gameObject.SetActive( true);
		
			PauseIcon.SetActive(false);
			PlayIcon.SetActive(true);
		}
		else
		{
			// SettingsHandler passes false here, so the panel closes but play stays paused under
			// the settings popup until ResumeHandler runs.
			if(unpause)
			{
				GameManager.Paused = false;
				if(Timer.Paused)
					Timer.TogglePause();
			}
			LeanTween.moveY(PausePanel, -350,0.5f)
			.setOnStart(() =>
			{
				pausing = true;
			})
			.setOnComplete(() =>
			{
				pausing = false;
			});

			LeanTween.alpha(PauseBlocker, 0f,0.5f).setOnComplete(DisablePauseBlocker);

	
			PauseIcon.SetActive(true);
			PlayIcon.SetActive(false);
		}
	}

	void DisablePauseBlocker()
	{ 
		PauseBlocker.gameObject.SetActive ( false);
	}

	public void ResumeHandler()
	{
		GenericOverlay.Hide();

		GameManager.Paused = false;
		if(Timer.Paused)
			Timer.TogglePause();
	}

	public void LevelsHandler()
	{
		TutorialPopup.Close();
		UI.LevelSelection();
	}

	public void SettingsHandler()
	{
		GenericOverlay.Hide();
		GenericOverlay.Show(SettingsPopup, 1.2f, false);

		// If the pause panel is open, it slides away without resuming; if the game was running,
		// this call pauses it.
		TogglePauseHandler(false);
	}

	public void ToggleSound()
	{
		Model.Sound.On = !Model.Sound.On;
		ChangeARButtonColor();
		// This uses the default unpause, so toggling sound from the open panel also closes it and
		// resumes play.
		TogglePauseHandler();
	}

	public void HomeHandler()
	{
		UI.MainMenu();
	}

	public void SwitchCamera()
	{
		if(CameraDevice.Instance.GetCameraDirection() ==  CameraDevice.CameraDirection.CAMERA_BACK)
		{
			RestartCamera( CameraDevice.CameraDirection.CAMERA_FRONT,true);
		}
		else
		{
			RestartCamera( CameraDevice.CameraDirection.CAMERA_BACK, true);

		}
	}


	public	void RestartCamera(CameraDevice.CameraDirection newDir, bool mirror)
	{

		PlayerPrefs.SetInt("CameraSelected", (int)newDir);
		StartCoroutine(SwitchVuforia( newDir));
	
	}

	public	IEnumerator SwitchVuforia(CameraDevice.CameraDirection newDir)
	{
		// Waits each frame until Vuforia is enabled. It then resets the ARCamera scale, stops and
		// deinitialises the camera, and waits for end of frame before restarting it in the new
		// direction.
		while(!VuforiaRuntimeUtilities.IsVuforiaEnabled())
		{
			yield return null;
		}

		GameObject go = GameObject.FindGameObjectWithTag("ARCamera");

		if(go != null)
			go.transform.localScale = new Vector3(1,1,1);

		CameraDevice.Instance.Stop();
		CameraDevice.Instance.Deinit();

		yield return new WaitForEndOfFrame();

		CameraDevice.Instance.Init(newDir);
		CameraDevice.Instance.Start();

	
		yield return null;
	}
	#endregion
}
