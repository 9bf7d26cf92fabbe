// The player's part of the editor: small helpers that make the objects a scene file would hold.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Build
{
    // A new object under parent (inactive root when parent is null), placed at x,y with size w x h.
    public static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        RectTransform rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return go;
    }

    // A scene's root, tagged Scene; UI roots sit at the screen centre, so world x,y are screen pixels.
    public static GameObject Root(string name, float x = 960, float y = 540)
    {
        GameObject root = Go(name, null, x, y, 1920, 1080);
        root.tag = "Scene";
        return root;
    }

    public static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        return Go(name, parent, x, y, w, h).AddComponent<Image>();
    }

    public static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, float w = 400, float h = 60)
    {
        Text t = Go(name, parent, x, y, w, h).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A game button (CustomButtonScript, so it clicks with the button sound) with its label.
    public static Button Btn(string name, Transform parent, UnityAction click, float x = 0, float y = 0, float w = 200, float h = 80)
    {
        GameObject go = Go(name, parent, x, y, w, h);
        go.AddComponent<Image>();
        Button b = go.AddComponent<CustomButtonScript>();
        Label("Text", go.transform, name, 0, 0, w, h);
        if (click != null)
        {
            b.onClick.AddListener(click);
        }
        return b;
    }

    public static Slider Slide(string name, Transform parent, UnityAction<float> changed, float x = 0, float y = 0)
    {
        Slider s = Go(name, parent, x, y, 400, 40).AddComponent<Slider>();
        s.minValue = 0;
        s.maxValue = 100;
        s.onValueChanged.AddListener(changed);
        return s;
    }

    public static Stars3Script Stars(Transform parent, float x, float y)
    {
        Stars3Script s = Go("Stars", parent, x, y, 300, 100).AddComponent<Stars3Script>();
        s.stars = new StarScript[3];
        for (int i = 0; i < 3; i++)
        {
            StarScript star = Go("Star" + (i + 1), s.transform, -100 + 100 * i, 0).AddComponent<StarScript>();
            star.Fill = Off(Img("Fill", star.transform).gameObject);
            star.Empty = Img("Empty", star.transform).gameObject;
            s.stars[i] = star;
        }
        return s;
    }

    // The settings popup, in the menu and over the game; hidden until GenericOverlay shows it.
    public static SettingsScript Settings(Transform parent)
    {
        GameObject go = Go("SettingsPopup", parent, 0, 0, 800, 600);
        go.SetActive(false);
        SettingsScript s = go.AddComponent<SettingsScript>();
        s.VersionText = Label("Version", go.transform, "", 0, 250);
        s.SFXSlider = Slide("SFX", go.transform, v => s.SFXSliderController(), 0, 100);
        s.MusicSlider = Slide("Music", go.transform, v => s.MusicSliderController(), 0, 0);
        s.ResetButton = Off(Btn("Reset", go.transform, s.Reset, 0, -120).gameObject);
        Btn("Close", go.transform, s.CloseHandler, 350, 250, 80, 80);
        return s;
    }
}
