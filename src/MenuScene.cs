/*
 * Handles main-menu buttons: play opens level selection; settings, credits and purchases open
 * through GenericOverlay with the same arguments; achievements and leaderboards go to
 * SocialHelper.
 */
using System.Collections;
using UnityEngine;
using GhostBuster;

public class MenuScene : SceneBase
{
    public SettingsScript Settings;
    public GameObject Credits;
    public GameObject Purchases;

    protected override IEnumerator Ready()
    {
        // SocialHelper.Initialize runs one second after the scene reports ready, not at once.
        yield return new WaitForSeconds(1f);
        SocialHelper.Initialize();
    }

    public void PlayHandler()
    {
        UI.LevelSelection();
    }

    public void SettingsHandler()
    {
        GenericOverlay.Show(Settings.gameObject, 1.2f, false);
    }

    public void CreditsHandler()
    {
        GenericOverlay.Show(Credits, 1.2f, false);
    }

    public void CloseCreditsHandler()
    {
        // Credits are closed by hiding whichever overlay is currently shown.
        GenericOverlay.Hide();
    }

    public void AchievementsHandler()
    {
        SocialHelper.ShowAchievements();
    }

    public void LeaderboardsHandler()
    {
        SocialHelper.ShowLeaderboards();
    }

    public void PurchasesHandler()
    {
        GenericOverlay.Show(Purchases.gameObject, 1.2f, false);
    }
}
