/*
 * Shows the splash logo once the scene base calls Ready, then after four seconds opens the main
 * menu.
 */
using System.Collections;
using UnityEngine;
using Vuforia;

public class SplashScene : GhostBuster.SceneBase
{
    public GameObject logo;
    protected override IEnumerator Ready()
    {
        // Waits one frame before showing the logo.
        yield return null;

        logo.SetActive(true);

        StartCoroutine(ShowLogo());
    }

    IEnumerator ShowLogo()
    {
        if (GhostBuster.Model.Id != null)
        {
            Debug.Log("Scene enabled");
        }

        yield return new WaitForSeconds(4f);

        UI.MainMenu();
    }
}
