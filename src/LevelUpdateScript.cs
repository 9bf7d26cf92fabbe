/*
 * Fills a level-end screen: shows the current mission name with a one-based level number, relabels
 * the next-level button "Play Again" after the final level when there is no next mission, and
 * shows and submits the total score to the high-score leaderboard.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GhostBuster;

public class LevelUpdateScript : MonoBehaviour
{
    public Text NextLevelButtonText;
    public Text TotScoreText;

    void Start()
    {
        GetComponent<Text>().text = String.Format("{0} : {1}",
            Model.CurrentMission.Name,
            Model.CurrentMission.CurrentLevel.Index + 1);

        if (NextLevelButtonText != null)
        {
            // E.g. a three-level mission is at its end when Index is 2, since 2 + 1 >= 3.
            if (Model.NextMission == null && Model.CurrentMission.CurrentLevel.Index + 1 >=
                Model.CurrentMission.Levels.Length)
            {
                NextLevelButtonText.text = "Play Again";
            }
        }

        int score = Model.GetTotalScore();

        if (TotScoreText != null)
        {
            string scoreStr = String.Format("Total Score: {0}", score);
            TotScoreText.text = scoreStr;
        }
        SocialHelper.SubmitScore(score, Leaderboards.HIGH_SCORES);
    }
}
