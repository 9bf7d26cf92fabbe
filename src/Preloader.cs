/*
 * Full-screen loading overlay driven by a CanvasGroup's alpha. Load fades it in; LoadScene then
 * destroys the object tagged Scene, frees unused assets and loads the requested scene while
 * Loading is true. The new scene's SceneBase.Start waits for that to finish and then calls Hide,
 * which fades the overlay out and moves through the splash, primary and secondary images in turn.
 */
using System.Collections;
using GhostBuster;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour {
    
    private static Preloader self;
    private CanvasGroup g;
    private bool showing;
    private bool hiding;
    private string sceneName;
    
    public GameObject splashImg;
    public GameObject primaryImg;
    public GameObject secondaryImg;
    
    private bool initialLoadingScreenShown;
    
    public static bool Loading { get; private set; }

    /// <summary>
    /// Starts inactive with only the splash image visible.
    /// </summary>
    void Awake() {
        this.gameObject.SetActive(false);
        splashImg.SetActive(true);
        primaryImg.SetActive(false);
        secondaryImg.SetActive(false);
        self = this;
        initialLoadingScreenShown = true;
        g = this.gameObject.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Runs only while the object is active. Fade-in adds 0.1 per frame, about ten frames, and its
    /// completion starts LoadScene. Fade-out subtracts 0.05 per frame, about twenty frames.
    /// </summary>
    void Update() {
        if (showing) {
            g.alpha += 0.1f;
            if (g.alpha >= 1) {
                showing = false;
                g.alpha = 1;
                StartCoroutine(LoadScene());
            }
        }

        if (hiding) {
            g.alpha -= 0.05f;
            if (g.alpha <= 0) {
                hiding = false;
                g.alpha = 0;
            }
        }
    }

    IEnumerator LoadScene() {
        
        Show();

        Loading = true;
        
        Model.Sound.FadeOut("sfx");
        Model.Sound.FadeOut("vo");

        var scene = GameObject.FindGameObjectWithTag("Scene");

        Destroy(scene);
        
        scene = null;
        
        yield return null;

        AsyncOperation operation = Resources.UnloadUnusedAssets();

        yield return operation;

        yield return null;
        
        System.GC.Collect();

        yield return null;

        // A scene name takes precedence over an index. Whichever target was used is reset
        // afterwards.
        if (sceneName == null) {
            operation = SceneManager.LoadSceneAsync(sceneIndex);
            sceneIndex = -1;
        } else {
            operation = SceneManager.LoadSceneAsync(sceneName);
            sceneName = null;
        }
        
        yield return operation;

        yield return null;
        
        Loading = false;

    }

    private int sceneIndex = -1;

    /// <summary>
    /// A second Load during a fade-in keeps the current alpha, and the target set last is the one
    /// loaded.
    /// </summary>
    public static void Load(int sceneIndex) {
        if (!self.showing) {
            self.g.alpha = 0;
        }
        self.showing = true;
        self.sceneIndex = sceneIndex;
        self.gameObject.SetActive(true);
    }

    public static void Load(string sceneName) {
        if (!self.showing) {
            self.g.alpha = 0;
        }
        self.showing = true;
        self.sceneName = sceneName;
        self.gameObject.SetActive(true);
    }

    public static void Show() {
        self.g.alpha = 1;
        self.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs on GlobalGameObject, so scene changes do not cut the fade short.
    /// </summary>
    public static Coroutine Hide() {
        return GlobalGameObject.Run(self.HideCoroutine());
    }

    private IEnumerator HideCoroutine() {
        
        if (g.alpha > 0) {
            hiding = true;
        }

        while (hiding) {
            yield return null; //wait
        }
        
        // The first hide swaps the splash image for the primary one. The second swaps to the
        // secondary image and marks the main screen as opened. Later hides only set that flag.
        if (splashImg.activeSelf) {
            splashImg.SetActive(false);
            primaryImg.SetActive(true);
            secondaryImg.SetActive(false);
        } else if (primaryImg.activeSelf) {
            splashImg.SetActive(false);
            primaryImg.SetActive(false);
            secondaryImg.SetActive(true);
            Model.MainScreenOpened = true;
        } else {
            Model.MainScreenOpened = true;
        }

        this.gameObject.SetActive(false);
    }
}
