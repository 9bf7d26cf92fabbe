/*
 * Drives a screen-centre crosshair: every frame it raycasts from the middle of the main camera's
 * view. On a hit it grows toward full size, turns red, hides the arrow, and plays the gun sound
 * and tutorial once per continuous hit. On a miss it shrinks toward 0.6, turns green and shows the
 * arrow. While the crosshair is green, an iTween ping-pong loop started in Start pulses its scale
 * between 0.6 and 0.7.
 */
using GhostBuster;
using UnityEngine;
using UnityEngine.UI;

public class CrosshairController : MonoBehaviour
{
    private Image crosshair;
    public GameObject Arrow;

    private bool playingSound;

    private void Start()
    {
        Input.gyro.enabled = true;

        crosshair = GetComponent<Image>();
        iTween.ValueTo(gameObject, iTween.Hash(
               "from", 0.6f,
               "to", 0.7f,
               "time", 0.5f,
               "delay", 0,
               "onupdate", "myUpdateFunction",
                "looptype", "pingpong"
               ));
    }

    void myUpdateFunction(float val)
    {
        if (crosshair.color == Color.green)
        {
            // The pulse takes over only once the miss lerp has brought the scale to 0.7 or below,
            // so a crosshair that was just at 1 is not snapped straight down.
            if (transform.localScale.x <= 0.7f)
            {
                transform.localScale = Vector3.one*val;
            }            
        }       
    }

    private float RotateByValue;

    public void Rotate()
    {
        RotateByValue = 5f;
    }

    public void RotateArrow(float Angle)
    {
        // A factor of 0.8 moves the arrow 80% of the way to the target angle per call, so repeated
        // calls settle on it quickly rather than jumping.
        Arrow.transform.rotation = Quaternion.Lerp(Arrow.transform.rotation, Quaternion.Euler(new Vector3(0, 0, Angle)), .8f);
    }

    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
        RaycastHit hitObj;

        if (Physics.Raycast(ray, out hitObj))
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 1, 0.35f);

            crosshair.color = Color.red;
            Arrow.SetActive(false);
            // playingSound stays true across consecutive hit frames, so the sound and tutorial
            // fire once per hit streak and rearm only after a miss clears the flag.
            if (!playingSound)
            {
                Model.Sound.GunAudio();
                GameObject.Find("GameManager").GetComponent<GameManager>().ShowTutorialSequence();
            }
            playingSound = true;
        }

        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 0.6f, 0.35f);

            crosshair.color = Color.green;
            playingSound = false;
            Arrow.SetActive(true);
        }
    }
}
