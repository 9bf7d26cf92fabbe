/*
 * Animates the attached Slider from the last requested health to the new value over 2 seconds with
 * iTween.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {

	Slider slider;
	float currentHealth = 100;

	void Start()
	{
		currentHealth = 100;
		slider = GetComponent<Slider>();


	}
		
	public void UpdateHealth(float health)
	{
		iTween.ValueTo(this.gameObject, iTween.Hash("from", currentHealth, "to", health, "onupdate", "FillUpdate", "time", 2f, "oncomplete", "FillComplete", "easeType", iTween.EaseType.easeOutExpo));
		// The target is stored at once, so the next call tweens from this target.
		currentHealth = health;
	}

	void FillUpdate(float val)
	{
		if (slider != null) {
			slider.value = val;
		}
	}

	void FillComplete()
	{
	}

}
