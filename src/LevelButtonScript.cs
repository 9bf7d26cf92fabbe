using GhostBuster;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level's button in a mission panel: its number, a lock while locked and its stars once
/// completed. A click on an unlocked level makes it current and opens the game.
/// </summary>
public class LevelButtonScript : MonoBehaviour
{
    public Text NumberText;
    public GameObject Lock;
    public Stars3Script Stars;

    private Level level;

    public void ToggleLock(bool unlocked)
    {
        Lock.SetActive(!unlocked);
        GetComponent<Button>().interactable = unlocked;
    }

    public void Set(Level level)
    {
        this.level = level;
        NumberText.text = (level.Index + 1).ToString();
        Stars.gameObject.SetActive(level.Completed);
        if (level.Completed)
        {
            Stars.FillUpTo(level.Stars);
        }
        GetComponent<Button>().onClick.AddListener(ClickHandler);
    }

    public void ClickHandler()
    {
        Model.SetCurrentMissionIndex(level.Mission.Index);
        level.Mission.SetCurrentLevel(level.Index);
        UI.GhostBuster();
    }
}
