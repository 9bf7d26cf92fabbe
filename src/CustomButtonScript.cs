/*
 * Button that runs normal click handling and then plays the shared click sound, but only while
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using GhostBuster;

public class CustomButtonScript : Button
{   
    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData e)
    {
        base.OnPointerClick(e);

        if (interactable)
        {
            Model.Sound.ButtonAudio();
        }        
    }
}
