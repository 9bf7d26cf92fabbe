/*
 * Builds one mission panel from the Mission that Set must supply before Start runs. It sets the
 * upper-cased title, adds one level button per level in rows of five, and shows the coming-soon
 * marker when the mission has no levels.
 */
using GhostBuster;
using UnityEngine;
using UnityEngine.UI;

public class MissionScript : MonoBehaviour
{
    public Text TitleText;
    public Button LevelButtonPrefab;

    private Mission mission;

    public GameObject ComingSoon;

    private void Start()
    {
        TitleText.text = mission.Name.ToUpper();

        for (int i = 0; i < mission.Levels.Length; i++)
        {
            var button = Instantiate(LevelButtonPrefab);
            var script = button.GetComponent<LevelButtonScript>();
            // ToggleLock gets true for mission 0's first level and the previous level's completion
            // for mission 0's other levels. In later missions it gets false for every level until
            // the previous mission is completed, then the same chain applies.
            if (mission.Index == 0 && i == 0)
            {
                script.ToggleLock(true);
            }
            else if (mission.Index == 0 && i > 0)
            {
                script.ToggleLock(mission.Levels[i - 1].Completed);
            }
            else if (mission.Index > 0)
            {
                if (!Model.Missions[mission.Index - 1].Completed())
                {
                    script.ToggleLock(false);
                }
                else
                {
                    script.ToggleLock(i == 0 ? true : mission.Levels[i - 1].Completed);
                }                
            }
            button.name = "Level" + (i + 1);
            var rt = button.GetComponent<RectTransform>();

            rt.SetParent(gameObject.transform);
			// Columns step 280 from x = -560 and rows step 300 down from y = 100; e.g. index 6
			// goes to column 1, row 1, at (-280, -200).
			rt.anchoredPosition = new Vector2(-560 + 280*(i%5), +100 - 300*Mathf.Floor(i/5));
			rt.localScale = Vector3.one;
			script.Set(mission.Levels[i]);
			button.gameObject.SetActive(true);

		}

		if (mission.Levels.Length <= 0)
			ComingSoon.SetActive(true);
    }

    public void Set(Mission mission)
    {
        this.mission = mission;
    }
}
