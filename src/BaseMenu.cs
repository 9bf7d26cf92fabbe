using UnityEngine;

/// <summary>
/// A menu panel that MenuManager switches; only one is shown at a time.
/// </summary>
public class BaseMenu : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
