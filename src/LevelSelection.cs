/*
 * Builds the mission-selection screen as a horizontal strip. Ready creates one panel per mission,
 * 1500 units apart, and restores the saved scroll offset a frame later. It then slides one panel
 * right when the current mission is complete but the next mission's first level is not. The arrow
 * buttons tween the strip by one panel width through iTween. setPosition both moves the content
 * and saves the offset, and Update shows or hides the arrows from the current offset.
 */
using System.Collections;
using System.Collections.Generic;
using GhostBuster;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelection : SceneBase
{
    public GameObject MissionPrefab;
    public Transform ScrollContent;

    private RectTransform contentRT;

    public Button LeftArrow;
    public Button RightArrow;

    private int MissionPanelWidth = 1500;
    private int TotalMissionsPanelWidth;

    public GameObject PFXRay;

    protected override IEnumerator Ready()
    {
        AddMissions();

        contentRT = ScrollContent.GetComponent<RectTransform>();

        yield return null;

        setPosition(Position);

        // Both missions must exist; at the last mission NextMission is null and no automatic slide
        // happens.
        if (Model.CurrentMission != null && Model.NextMission != null)
        {
            if (Model.CurrentMission.Completed() && !Model.NextMission.Levels[0].Completed)
            {
                RightHandler();
            }
        }
    }

    private void AddMissions()
    {
        for (var i = 0; i < Model.Missions.Length; i++)
        {
            GameObject go = Instantiate(MissionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            go.name = Model.Missions[i].Key;
            go.GetComponent<MissionScript>().Set(Model.Missions[i]);
            go.transform.SetParent(ScrollContent);
            RectTransform rt = go.GetComponent<RectTransform>();
            // Panel i sits at x = i*1500, so the third mission (i = 2) is at 3000, and a content
            // offset of -1500 brings panel 1 to where panel 0 started.
            rt.anchoredPosition = new Vector2(i*MissionPanelWidth, 0f);
            rt.localScale = Vector3.one;

            go.SetActive(true);
        }

        // Holds the full strip width, e.g. 4 missions give 6000.
        TotalMissionsPanelWidth = Model.Missions.Length*MissionPanelWidth;
    }

    public void BackHandler()
    {
        UI.MainMenu();
    }

    public void onChange()
    {
        // Saves the content's current offset without moving it, unlike setPosition, which does
        // both.
        Position = contentRT.anchoredPosition.x;
    }

    void Update()
    {  
        // Null until Ready has run, so the arrow logic waits for setup.
        if (contentRT == null) return;
        // The handlers keep offsets between 0 and -1500: at 0 only the right arrow shows, strictly
        // between both show, at -1500 or beyond only the left.
        if (contentRT.anchoredPosition.x >= 0)
        {
            LeftArrow.gameObject.SetActive(false);
            RightArrow.gameObject.SetActive(true);
        }
        else if (contentRT.anchoredPosition.x < 0 && contentRT.anchoredPosition.x > -MissionPanelWidth)
        {
            LeftArrow.gameObject.SetActive(true);
            RightArrow.gameObject.SetActive(true);
        }
        else if (contentRT.anchoredPosition.x <= -MissionPanelWidth)
        {
            LeftArrow.gameObject.SetActive(true);
            RightArrow.gameObject.SetActive(false);
        }
    }

    private bool animating;

    private void Move(float xpos)
    {
        // Presses are ignored while a slide runs; setPositionComplete clears the flag when iTween
        // finishes.
        if (!animating)
        {
            animating = true;

            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", contentRT.anchoredPosition.x,
                "to", xpos,
                "time", 0.3f,
                "easetype", iTween.EaseType.linear,
                "delay", 0f,
                "onupdate", "setPosition",
                "oncomplete", "setPositionComplete"
                ));
        }
    }

    private void setPosition(float pos)
    {
        contentRT.anchoredPosition = new Vector2(pos, contentRT.anchoredPosition.y);
        this.Position = pos;
    }

    private void setPositionComplete()
    {
        animating = false;
    }

    public void LeftHandler()
    {
        // E.g. from -1500 this gives 0; from -700 it would give 800, which is clamped to 0.
        var v = contentRT.anchoredPosition.x + MissionPanelWidth;
        if (v > 0) v = 0;

        Move(v);
    }

    public void RightHandler()
    {
        // E.g. from 0 this gives -1500; from -1500 it gives -3000, clamped back to -1500, so the
        // strip never goes further than one panel left.
        var v = contentRT.anchoredPosition.x - MissionPanelWidth;
        if (v < -MissionPanelWidth) v = -MissionPanelWidth;

        Move(v);
    }

    public float Position
    {
        // Kept in PlayerPrefs so the strip reopens at the same offset; reads 0 when nothing has
        // been saved.
        get { return PlayerPrefs.GetFloat("POSITION"); }
        set { PlayerPrefs.SetFloat("POSITION", value); }
    }
 
}
