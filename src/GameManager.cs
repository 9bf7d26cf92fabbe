/*
 * Runs one level of the ghost-shooting game: it may spawn an AR camera, spawns the level's ghosts
 * with one radar dot each, runs the level timer and decides win or loss. Ready finds the HUD,
 * waits for Vuforia when AR is on, then starts StartGame, which spawns after half a second. Each
 * frame while started and not paused, Update fires the laser on a tap outside HUD buttons,
 * refreshes the radar and the direction arrow, and checks whether any ghost is still alive. A win,
 * health reaching zero or the timer's stop event lead to Delay, which clears ghosts and dots and
 * shows the HUD result. The ghosts and dots lists are index-aligned and rebuilt for each game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using Vuforia;
using GhostBuster;

public class GameManager : SceneBase {
	
	public GameObject[] GhostObject;
	/// <summary>
	/// Static flags outlive this instance, so Awake and StartGame reset them rather than relying on
	/// field initializers.
	/// </summary>
	public static bool Paused = false;
	private List<Ghost> ghosts;
	private List<GameObject> dots;
	
	//Level
	public Level CurrentLevel;

	public CrosshairController crossHairController;
	public LazerController lazerController;
	private Ray ray;

	public GameObject Dot;
	public GameObject dotsContainer;
	public GameObject ghostsContainer;
	
	public Transform rotator;
	private ActionQueue TutorialActionQueue;

	HUDManager hudManager;

	private bool showingWin = false;

	public static bool gameStarted = false;

	public static float AttackTime	= 0;

	public static bool AR = false;

	private bool seenTutorial;

    protected override void Awake()
    {
		base.Awake();
		// Reset first since the static keeps its value across scenes; it turns true only when the
		// stored permission value is the string 1.
		AR = false;
        if (PlayerPrefs.GetString("ANDROID_CAMERA_PERMISSION")=="1")
        {
            Instantiate(Resources.Load("Prefabs/ARCamera"));
			AR = true;
			// The main camera then clears only depth, so whatever was drawn before it stays
			// visible behind the game objects.
			Camera.main.clearFlags = CameraClearFlags.Depth;
        }
	}

	protected override void OnEnable() 
	{
		Timer.OnStop += OnTimerStop;
		lazerController.OnFireComplete += OnFireComplete;
	}
	
	void OnDisable(){
		Timer.OnStop -= OnTimerStop;
		lazerController.OnFireComplete -= OnFireComplete;
	}

	protected override void OnDestroy(){		
		base.OnDestroy();
		Clean();
		GhostObject = null;
		ghosts = null;
		dots = null;
		CurrentLevel = null;
		crossHairController = null;
		lazerController = null;
		TutorialActionQueue = null;
		hudManager = null;
		Dot = null;
		dotsContainer = null;
		ghostsContainer = null;
		rotator = null;
	}

	protected override IEnumerator Ready()
	{
        
		hudManager = GameObject.Find("HUD Canvas").GetComponent<HUDManager>(); 
		// Subscribes only when no handler is attached yet, so a repeated Ready on the same HUD
		// does not stack PlaySurroundAttack; it also skips when some other handler is already
		// present.
		if (hudManager.OnLose == null)
		{
			hudManager.OnLose += PlaySurroundAttack;
		}

		yield return null;
		if (AR)
		{
			yield return StartCoroutine (StartVuforia ());

		}
		yield return null;
		StartCoroutine(StartGame());

    } 

    public IEnumerator StartVuforia()
    {
        while (!VuforiaRuntimeUtilities.IsVuforiaEnabled())
        {
            yield return null;
        }
        // Any stored choice other than 1 restarts the camera with that direction; 1 leaves the
        // camera as Vuforia started it.
        if (PlayerPrefs.GetInt("CameraSelected") != 1)
        {
            hudManager.RestartCamera((CameraDevice.CameraDirection)PlayerPrefs.GetInt("CameraSelected"),true);
        }
        yield return null;
    }

	void StartTutorial(){
		Model.Tutorial.Reset();
		seenTutorial = false;
		TutorialActionQueue.Add(()=>{
			TutorialPopup.Set(Model.Tutorial.Get("TILT"),Vector2.zero,0);
			return TutorialPopup.self;
		}, null);
	}
    public void ShowTutorialSequence(){
		// Close releases the popup now waiting, and the SHOOT step is added behind it; this only
		// applies to a level's first play where the queue exists.
		if(Model.CurrentMission.CurrentLevel.First && !Model.Tutorial.Seen("SHOOT")){
			TutorialPopup.Close();
			TutorialActionQueue.Add(()=>{
				TutorialPopup.Set(Model.Tutorial.Get("SHOOT"),Vector2.zero,0);
				return TutorialPopup.self;
			}, null);
		}
    }

    public void StopTutorial()
    {
		TutorialPopup.Close();
    }

	void OnTimerStop(){
		Die ();
	}
	public void ShowShareObjects(){
    }

	public void HideShareObjects(){
	}

	void OnLevelChange(int no)
	{
		StartCoroutine(StartGame());
	}

	//Hurt me!!!! :(
	public void Hurt(float percen){
		// Health runs on a 100 scale, e.g. four Hurt(25) calls take it from 100 to 0 and call Die;
		// it can go below zero and UpdateHealth receives that value.
		Model.Health -= percen;


		if (Model.Health <= 0f) {
			Die ();
		}
		hudManager.UpdateHealth(Model.Health);
	}

	//Die dude. :(
	private void Die(){
		StopTutorial();
		gameStarted = false;
		StartCoroutine (Delay(1f,"Lose"));
	}

	public void Clean(){
		// Null ghosts means nothing is spawned or Clean already ran; both Delay and OnDestroy call
		// it.
		if (ghosts == null) {
			return;
		}
		for (int i = ghosts.Count -1; i >= 0; i--) {
			ghosts[i].Clean();
			// Each ghost component sits under its own spawned object, so that parent is destroyed
			// along with it.
			Transform p = ghosts[i].transform.parent;
			Destroy(ghosts[i].gameObject);
			Destroy(p.gameObject);
			p = null;
			ghosts[i] = null;
		}
		ghosts = null;
		// dots is created together with ghosts in StartGame, so it is non-null whenever ghosts is.
		for (int i = dots.Count -1; i >= 0; i--) {
			Destroy(dots[i]);
			dots[i] = null;
		}
		dots = null;
	}

	IEnumerator StartGame(){
		yield return new WaitForSeconds(0.5f);
		ghosts = new List<Ghost>();
		dots = new List<GameObject>();
		// Ghost pathfinding targets the main camera, which is the player's position.
		Pathfinder.tGameObject = Camera.main.gameObject;
		AddGhosts (Model.CurrentMission.CurrentLevel.Ghosts, Vector3.zero);
		Model.Health = 100f;
		hudManager.UpdateHealth(Model.Health);
		gameStarted = true;
		Paused = false;
		Timer.Set(Model.CurrentMission.CurrentLevel.MaxTime);

		// Set loads the level's MaxTime first; a timer still running is stopped before Run starts
		// it again.
		if(Timer.Running){
			Timer.Stop(false);
		}
		Timer.Run();

		if (Model.CurrentMission.CurrentLevel.First) {
			// The tutorial queue exists only for a level's first play, which is also the only case
			// ShowTutorialSequence adds to it.
			TutorialActionQueue = new ActionQueue ();
			TutorialActionQueue.Start ();
			StartTutorial ();
		}
    }

	public void AddGhosts(GhostBuster.Ghost[] Ghosts,Vector3 motherPosition){
		// A list of 15 or more ghosts spawns nothing at all, not the first 14, which leaves the
		// ghost list empty.
		if (Ghosts.Length >= 15) { return; }
		for (int i =0; i< Ghosts.Length;i++){
			GhostBuster.Ghost ghost = Ghosts[i];
			// The data's type value both indexes GhostObject and is cast to Ghost.Type, so prefab
			// order must follow that enum.
			GameObject gg =Instantiate(GhostObject[ghost.type],new Vector3(-10000,-10000,0),Quaternion.identity) as GameObject;
			gg.transform.SetParent(ghostsContainer.transform);
			Ghost g = gg.GetComponentInChildren<Ghost>();
			g.Init ((Ghost.Type)ghost.type,ghost);
            gg.gameObject.SetActive(true);

			gg.name = "ghost"+i;
			ghosts.Add(g);
			// A non-zero mother position replaces the first path point so the ghost starts there;
			// exactly Vector3.zero means keep the path as is.
			if (motherPosition != Vector3.zero) {
				Vector3[] pa = g.path;
				pa[0] = motherPosition;
				g.SetPath(pa);
			}

			// One dot per ghost, tinted with its color and added at the same index as the ghost.
			GameObject tempDot = Instantiate(Dot,Vector3.zero,Quaternion.identity) as GameObject;
			tempDot.GetComponent<Image>().color = g.color;
			tempDot.transform.SetParent(dotsContainer.transform);
			tempDot.transform.localPosition = Vector3.zero;
			tempDot.transform.localScale = Vector3.one;
			tempDot.SetActive(true);
			dots.Add (tempDot);
		}


	}
	
	// Update is called once per frame
	void Update () {
		if (gameStarted && !Paused) {
			if (Input.GetMouseButtonDown(0) && !lazerController.firing && gameStarted) {
				// A tap over a HUD button is not treated as a shot.
				if (!hudManager.isTouchInButtons(Input.mousePosition)) {
					lazerController.FireLazer();
				}
			};
		
			UpdateViewPort();
			CheckWin();
		}
	}

	void CheckWin(){
		// With an empty ghost list wonMatch stays true, so a level that spawned nothing, as after
		// the 15-ghost limit, is won on the first frame.
		bool wonMatch = true;
		if (ghosts != null) {
			for (int i=0;i<ghosts.Count;i++){
				if (ghosts[i].alive == true){ 
					wonMatch = false;
					break;
				}
			}
			if (wonMatch) {
				gameStarted = false;
				Timer.Stop(false);
				StopTutorial();
				// Score is Timer.ValueInt times 100, e.g. 42 gives 4200; it is saved when it beats
				// the stored final score or the level was not yet completed.
				Model.CurrentMission.CurrentLevel.TempScore = (Timer.ValueInt*100);
				if(Model.CurrentMission.CurrentLevel.TempScore > Model.CurrentMission.CurrentLevel.FinalScore || !Model.CurrentMission.CurrentLevel.Completed){
					Model.CurrentMission.CurrentLevel.SetFinalScore(Model.CurrentMission.CurrentLevel.TempScore,Timer.ValueInt);
				}
				StartCoroutine(Delay(1f,"Win"));
			} 
		}
	}

	IEnumerator Delay(float secs,string message){
		yield return new WaitForSeconds(secs);
		Model.Sound.Stop("music");
		if (message == "Win") {
			Clean ();
			hudManager.ShowWin();
			showingWin = true;
		} else if(message == "Lose") {
			Clean ();
			hudManager.ShowLose();
		}
	}

	void PlaySurroundAttack(){
		for(int i =0; i< ghosts.Count; i++){
			ghosts[i].PlaySurroundAttack();
		}
	}


	void UpdateViewPort(){
		if (ghosts != null) {
			float minDistance=-1;
			float angle=0;
			for (int i =0; i < ghosts.Count; i++){
				if (ghosts[i].alive == true){
					Vector3 vec =ghosts[i].transform.parent.position;
					// Radar position uses world x and z scaled by 2.5, e.g. a ghost at x 4, z -2
					// gets anchored position (10, -5).
					Vector2 pos2D = new Vector2(vec.x*2.5f,vec.z*2.5f);
					
					Vector3 screenPos = Camera.main.WorldToScreenPoint(vec);
					screenPos.z = 0;
					
					float dist = Vector3.Distance(vec,Camera.main.transform.position);
					// Keeps the angle of the nearest live ghost, measured from screen centre; on a
					// 1920x1080 screen a point at (1460, 540) gives atan2(0, 500), which is 0
					// degrees.
					if (minDistance == -1 || dist < minDistance || ghosts.Count <= 1) {
						minDistance = dist;
						
						angle = Mathf.Atan2 (screenPos.y - Screen.height*0.5f, screenPos.x - Screen.width*0.5f) * 180/Mathf.PI;
						
					} 
					dots[i].GetComponent<RectTransform>().anchoredPosition = pos2D;
				} else {
					// Dead ghosts keep their list entry, only their dot is hidden.
					dots[i].SetActive(false);
				}
			}
			
			rotator.rotation = Quaternion.Euler(0,0,90);
			// Turning the dot container by the camera's yaw keeps the radar aligned with the view.
			dotsContainer.transform.rotation = Quaternion.Euler(0,0,Camera.main.transform.rotation.eulerAngles.y);
			
			crossHairController.RotateArrow(angle);
		}
	}

	void OnFireComplete()
	{ 
		// Casts from the screen centre, where the crosshair sits; SendMessage with default options
		// expects a Selected method on the hit object.
		Ray ray= Camera.main.ScreenPointToRay(new Vector3(Screen.width*0.5f,Screen.height*0.5f,0));
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit)) 
		{
			hit.transform.SendMessage("Selected");
			
			crossHairController.Rotate();
		}	
	}
}
