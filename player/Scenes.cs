// The player's stand-in for the editor's scene and prefab files: each builder makes its objects
// inactive, wires the fields and button listeners as the scene would, then activates them.
using GhostBuster;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Register gives Engine each scene name together with the method that builds it, and stores the
/// two prefabs under the paths they are loaded from.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // GlobalPrefab is built once, here, and stored as a resource rather than rebuilt with each
        // scene.
        Engine.AddResource("Prefabs/GlobalPrefab", GlobalPrefab());
        GameObject arCamera = Engine.Prefab("ARCamera");
        arCamera.tag = "ARCamera";
        Engine.AddResource("Prefabs/ARCamera", arCamera);
        Engine.AddScene("Splash", Splash);
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("LevelSelection", LevelSelection);
        Engine.AddScene("GhostBusterAR", Game);
        // Win and Fail share one builder; the lambda supplies the flag.
        Engine.AddScene("Win", () => Result(true));
        Engine.AddScene("Fail", () => Result(false));
    }

    static GameObject GlobalPrefab()
    {
        GameObject root = Engine.Prefab("GlobalPrefab");
        root.AddComponent<GlobalPrefab>();
        // The preloader covers the full 1920x1080 screen from its centre.
        GameObject preloader = Go("Preloader", root.transform, 960, 540, 1920, 1080);
        preloader.AddComponent<CanvasGroup>();
        Preloader p = preloader.AddComponent<Preloader>();
        p.splashImg = Img("Splash", preloader.transform).gameObject;
        p.primaryImg = Img("Primary", preloader.transform).gameObject;
        p.secondaryImg = Img("Secondary", preloader.transform).gameObject;
        Go("SoundManager", root.transform).AddComponent<SoundManager>();
        // Program.Find looks at GenericOverlay.self's transform, so the overlay's children win
        // name clashes while it shows.
        GameObject overlay = Go("GenericOverlay", root.transform, 960, 540, 1920, 1080);
        overlay.AddComponent<GenericOverlay>().group = overlay.AddComponent<CanvasGroup>();
        // Program's grant command finds this object by the name "PermissionManager", so the name
        // has to stay exactly as written.
        Go("PermissionManager", root.transform).AddComponent<PermissionManager>();
        GameObject purchaser = Go("Purchaser", root.transform);
        purchaser.tag = "Purchaser";
        purchaser.AddComponent<Purchaser>();
        return root;
    }

    static void Splash()
    {
        GameObject root = Root("Splash");
        SplashScene s = root.AddComponent<SplashScene>();
        // The logo starts hidden.
        s.logo = Off(Img("Logo", root.transform, 0, 0, 600, 600).gameObject);
        root.SetActive(true);
    }

    static void MainMenu()
    {
        GameObject root = Root("MainMenu");
        MenuScene m = root.AddComponent<MenuScene>();
        Transform t = root.transform;
        // Button names are what Program's click command matches, e.g. "click Play".
        Btn("Play", t, m.PlayHandler, 0, 100);
        Btn("Settings", t, m.SettingsHandler, 0, 0);
        Btn("Credits", t, m.CreditsHandler, 0, -100);
        Btn("Achievements", t, m.AchievementsHandler, -300, -250);
        Btn("Leaderboards", t, m.LeaderboardsHandler, 0, -250);
        Btn("Purchases", t, m.PurchasesHandler, 300, -250);
        // The settings popup is built hidden, inside the menu root.
        m.Settings = Settings(t);
        m.Credits = Off(Go("CreditsPopup", t, 0, 0, 800, 600));
        Label("Title", m.Credits.transform, "CREDITS", 0, 250);
        // The Settings, Credits and Purchases popups each have a button named Close, so a command
        // must qualify it, e.g. "click CreditsPopup/Close".
        Btn("Close", m.Credits.transform, m.CloseCreditsHandler, 350, 250, 80, 80);
        m.Purchases = Off(Go("PurchasesPopup", t, 0, 0, 800, 600));
        PurchaseManager pm = m.Purchases.AddComponent<PurchaseManager>();
        Btn("RemoveAds", m.Purchases.transform, pm.RemoveAds, 0, 50);
        Btn("Restore", m.Purchases.transform, pm.RestoreAds, 0, -50);
        Btn("Close", m.Purchases.transform, pm.CloseHandler, 350, 250, 80, 80);
        root.SetActive(true);
    }

    static void LevelSelection()
    {
        GameObject root = Root("LevelSelection");
        LevelSelection s = root.AddComponent<LevelSelection>();
        Transform t = root.transform;

        // A prefab, not a scene object: MissionScript makes the copies. Its Stars sit 80 below the
        // number.
        GameObject levelButton = Engine.Prefab("LevelButton");
        levelButton.AddComponent<Image>();
        LevelButtonScript lb = levelButton.AddComponent<LevelButtonScript>();
        lb.NumberText = Label("Number", levelButton.transform, "");
        lb.Lock = Img("Lock", levelButton.transform).gameObject;
        lb.Stars = Stars(levelButton.transform, 0, -80);
        // LevelButtonScript uses GetComponent<Button>(), so the button must be on the same object
        // as the script, as it is here.
        Button button = levelButton.AddComponent<CustomButtonScript>();

        GameObject mission = Engine.Prefab("Mission");
        MissionScript ms = mission.AddComponent<MissionScript>();
        ms.TitleText = Label("Title", mission.transform, "", 0, 300);
        // The mission takes the Button component, not the GameObject, as its prefab reference.
        ms.LevelButtonPrefab = button;
        ms.ComingSoon = Off(Label("ComingSoon", mission.transform, "COMING SOON").gameObject);
        s.MissionPrefab = mission;

        // The content is 3000 wide inside a 1500-wide view, so a drag can move it horizontally.
        ScrollRect scroll = Go("Scroll", t, 0, 0, 1500, 900).AddComponent<ScrollRect>();
        scroll.content = (RectTransform)Go("ScrollContent", scroll.transform, 0, 0, 3000, 900).transform;
        // The lambda drops the scroll position and calls onChange without arguments.
        scroll.onValueChanged.AddListener(v => s.onChange());
        s.ScrollContent = scroll.content;
        s.LeftArrow = Btn("Left", t, s.LeftHandler, -850, 0, 100, 100);
        s.RightArrow = Btn("Right", t, s.RightHandler, 850, 0, 100, 100);
        Btn("Back", t, s.BackHandler, -850, 450, 120, 80);
        root.SetActive(true);
    }

    static GameObject GhostPrefab(Ghost.Type type)
    {
        // The root's name is "Ghost" followed by the enum name, and Look prints it as the target's
        // name.
        GameObject root = Engine.Prefab("Ghost" + type);
        // The body holds the collider, the Animator and the Ghost. Keeping them on one transform
        // lets Look's raycast hit equal g.transform.
        GameObject body = Go("Ghost", root.transform);
        body.AddComponent<SphereCollider>().radius = 0.6f;
        Animator animator = body.AddComponent<Animator>();
        AnimationClip bite = Clip("BiteAttack", 1f);
        // At 0.5 s into the 1 s BiteAttack clip, an event calls a method named Bite on the body.
        bite.events = new AnimationEvent[] { new AnimationEvent { time = 0.5f, functionName = "Bite" } };
        // The clips are Spawn (1 s), BiteAttack (1 s) and SurroundAttack (2 s).
        animator.runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = new AnimationClip[] { Clip("Spawn", 1f), bite, Clip("SurroundAttack", 2f) }
        };
        Ghost ghost = body.AddComponent<Ghost>();
        ghost.mouth = Go("Mouth", body.transform);
        // The mouth sits 0.2 below and 0.3 ahead of the body's centre, in local units.
        ghost.mouth.transform.localPosition = new Vector3(0, -0.2f, 0.3f);
        return root;
    }

    static AnimationClip Clip(string name, float length)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        return clip;
    }

    static void Game()
    {
        // This root sits at 0,0 because it holds the camera and the ghosts in world space. UI
        // children are offset by 960,540 instead.
        GameObject root = Root("GhostBusterAR", 0, 0);
        Transform t = root.transform;

        GameObject cam = Go("Main Camera", t, 0, 0, 1, 1);
        // The MainCamera tag is what makes Camera.main, used by Aim and Look, find this camera.
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();
        LazerController lazer = cam.AddComponent<LazerController>();
        lazer.lazerOuter = Go("LazerOuter", cam.transform).AddComponent<LineRenderer>();
        lazer.lazerInner = Go("LazerInner", cam.transform).AddComponent<LineRenderer>();

        GameObject hudGo = Go("HUD Canvas", t, 0, 0, 1920, 1080);
        Canvas canvas = hudGo.AddComponent<Canvas>();
        canvas.worldCamera = camera;
        hudGo.AddComponent<CustomCanvasScaler>();
        HUDManager hud = hudGo.AddComponent<HUDManager>();
        Transform h = hudGo.transform;
        hud.canvas = canvas;
        hud.GameControls = Go("GameControls", h, 960, 540, 1920, 1080);
        Transform c = hud.GameControls.transform;
        // Children of GameControls are placed relative to the screen centre; Back at -860,480
        // lands near the top-left corner.
        hud.BackButton = Btn("Back", c, hud.BackHandler, -860, 480, 120, 80);
        // Pause and Resume both call TogglePauseHandler through a lambda.
        hud.PauseButton = Btn("Pause", c, () => hud.TogglePauseHandler(), 860, 480, 120, 80);
        hud.PauseIcon = Img("PauseIcon", hud.PauseButton.transform).gameObject;
        hud.PlayIcon = Off(Img("PlayIcon", hud.PauseButton.transform).gameObject);
        hud.ShareButton = Btn("Share", c, hud.ShareHandler, 860, -480, 120, 80);
        hud.SwitchCameraButton = Btn("SwitchCamera", c, hud.SwitchCamera, -860, -480, 120, 80);
        hud.healthBar = Go("HealthBar", c, 0, 480, 600, 40).AddComponent<HealthBar>();
        // The Slider shares the HealthBar's object and starts full at 100 of 100. Look lists it
        // under sliders as "HealthBar 100".
        Slider health = hud.healthBar.gameObject.AddComponent<Slider>();
        health.maxValue = 100;
        health.value = 100;
        GameObject blood = Go("Blood", h, 960, 540, 1920, 1080);
        hud.blood = blood.AddComponent<CanvasGroup>();
        // The blood layer starts fully transparent.
        hud.blood.alpha = 0;
        hud.TitleTextGO = Off(Label("Title", h, "GHOST BUSTER AR", 960, 1000).gameObject);
        hud.exploder = Go("Exploder", t).AddComponent<Exploder>();
        hud.exploder.Explosion = Off(Go("Explosion", hud.exploder.transform));
        hud.exploder.Explosion.AddComponent<ParticleSystem>();

        hud.PausePanel = (RectTransform)Go("PausePanel", h, 960, -350, 600, 300).transform;
        Transform p = hud.PausePanel;
        Btn("Resume", p, () => hud.TogglePauseHandler(), 0, 250);
        Btn("Settings", p, hud.SettingsHandler, -200, 150);
        Btn("Levels", p, hud.LevelsHandler, 200, 150);
        Btn("Home", p, hud.HomeHandler, -200, 50);
        // The Sound button's Image is the one stored as ARModeButtonImage.
        hud.ARModeButtonImage = Btn("Sound", p, hud.ToggleSound, 200, 50).GetComponent<Image>();
        // The full-screen pause blocker starts hidden.
        hud.PauseBlocker = (RectTransform)Off(Img("PauseBlocker", h, 960, 540, 1920, 1080).gameObject).transform;
        hud.SettingsPopup = Settings(h).gameObject;

        Text timerText = Label("TimerText", c, "", 0, 420);
        // The timer writes into a label inside GameControls.
        Go("Timer", t).AddComponent<Timer>().text = timerText;

        GameObject gmGo = Go("GameManager", t);
        GameManager gm = gmGo.AddComponent<GameManager>();
        gm.GhostObject = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Index i holds the prefab for the ghost type whose value is i, 0 through 4.
            gm.GhostObject[i] = GhostPrefab((Ghost.Type)i);
        }
        gm.lazerController = lazer;
        GameObject dot = Engine.Prefab("Dot");
        dot.AddComponent<Image>();
        gm.Dot = dot;
        GameObject radar = Go("Radar", c, 760, -330, 300, 300);
        gm.rotator = Go("Rotator", radar.transform).transform;
        gm.dotsContainer = Go("Dots", radar.transform, 0, 0, 300, 300);
        gm.ghostsContainer = Go("Ghosts", t);
        // The crosshair is at the screen centre, the same point that Program's tap and Look's ray
        // use.
        GameObject crosshair = Go("Crosshair", c, 0, 0, 120, 120);
        crosshair.AddComponent<Image>();
        gm.crossHairController = crosshair.AddComponent<CrosshairController>();
        gm.crossHairController.Arrow = Img("Arrow", crosshair.transform, 0, 100, 40, 40).gameObject;

        GameObject tutorialGo = Go("TutorialPopup", h, 960, 540);
        TutorialPopup tutorial = tutorialGo.AddComponent<TutorialPopup>();
        tutorial.group = Go("Group", tutorialGo.transform, 0, 0, 800, 300);
        tutorial.group.AddComponent<CanvasGroup>();
        // The tutorial popup image starts hidden, while its group and pointer stay active.
        tutorial.popup = Off(Img("Popup", tutorial.group.transform, 0, 0, 800, 300).gameObject);
        tutorial.instructions = Label("Instructions", tutorial.popup.transform, "", 0, 0, 700, 200);
        tutorial.pointer = Img("Pointer", tutorial.group.transform, 0, 0, 60, 60);

        FacebookManager fb = Go("FacebookManager", t).AddComponent<FacebookManager>();
        fb.FBShareDialog = Off(Go("ShareDialog", h, 960, 540, 1000, 700));
        Transform d = fb.FBShareDialog.transform;
        fb.FBShareImage = Img("Screenshot", d, 0, 100, 640, 360);
        // The field is named Message, so "type Message hello" fills it.
        fb.inputField = Go("Message", d, 0, -150, 640, 80).AddComponent<InputField>();
        Btn("Share", d, fb.Share, -150, -270);
        Btn("Cancel", d, fb.Cancel, 150, -270);
        root.SetActive(true);
    }

    static void Result(bool win)
    {
        // ResultScene tolerates the null ScoreText and Stars of the Fail branch.
        GameObject root = Root(win ? "Win" : "Fail");
        Transform t = root.transform;
        ResultScene s = root.AddComponent<ResultScene>();
        Label(win ? "YouWin" : "YouLose", t, win ? "LEVEL COMPLETE" : "LEVEL FAILED", 0, 400);
        LevelUpdateScript level = Go("Level", t, 0, 300, 600, 60).AddComponent<LevelUpdateScript>();
        level.gameObject.AddComponent<Text>();
        level.TotScoreText = Label("TotalScore", t, "", 0, 200);
        if (win)
        {
            s.ScoreText = Label("Score", t, "", 0, 100);
            s.Stars = Stars(t, 0, 0);
            // The label that Btn adds is the button's only child, so GetChild(0) returns its Text.
            level.NextLevelButtonText = Btn("Next", t, s.NextHandler, 300, -300).transform.GetChild(0).GetComponent<Text>();
        }
        else
        {
            // Retry takes the slot that Next uses on a win.
            Btn("Retry", t, s.RetryHandler, 300, -300);
        }
        Btn("Levels", t, s.LevelsHandler, 0, -300);
        Btn("Home", t, s.HomeHandler, -300, -300);
        root.SetActive(true);
    }
}
