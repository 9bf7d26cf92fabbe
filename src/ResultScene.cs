using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GhostBuster;

/// <summary>
/// The Win and Fail scenes: the round's score counts up and the level's stars fill one by one,
/// where the scene has them.
/// </summary>
public class ResultScene : SceneBase
{
    public Text ScoreText;
    public Stars3Script Stars;

    protected override IEnumerator Ready()
    {
        Level level = Model.CurrentMission.CurrentLevel;
        if (ScoreText != null)
        {
            ScoreText.gameObject.AddComponent<EffectsManager>().ScoreUp(ScoreText, 0, level.TempScore);
        }
        if (Stars != null)
        {
            StartCoroutine(FillStars(level.Stars));
        }
        yield break;
    }

    IEnumerator FillStars(int stars)
    {
        for (int i = 0; i < stars; i++)
        {
            yield return new WaitForSeconds(0.5f);
            Stars.Fill(i);
        }
    }

    public void NextHandler()
    {
        // The next level, else the next mission's first, else the same level again.
        Level level = Model.CurrentMission.CurrentLevel;
        if (level.Next != null)
        {
            Model.CurrentMission.SetCurrentLevel(level.Next.Index);
        }
        else if (Model.NextMission != null)
        {
            Model.SetCurrentMissionIndex(Model.CurrentMissionIndex + 1);
            Model.CurrentMission.SetCurrentLevel(0);
        }
        UI.GhostBuster();
    }

    public void RetryHandler()
    {
        UI.GhostBuster();
    }

    public void LevelsHandler()
    {
        UI.LevelSelection();
    }

    public void HomeHandler()
    {
        UI.MainMenu();
    }
}
