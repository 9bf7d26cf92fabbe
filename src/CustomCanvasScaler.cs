/*
 * Sets the main camera's aspect to screen width over height when the scaler wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomCanvasScaler : CanvasScaler {
	protected override void Awake ()
	{
        base.Awake();

		float width = Screen.width;
		float height = Screen.height;
		Camera.main.aspect = width/height;
	}
}
