/*
 * Switches a star between its filled and empty child objects and records which one is shown in
 * Filled.
 */
using UnityEngine;

public class StarScript : MonoBehaviour {

	public GameObject Fill;
	public GameObject Empty;
	public bool Filled;
	public void ShowFill(){
		Fill.SetActive(true);
		Empty.SetActive(false);
		Filled = true;
	}
	public void ShowEmpty(){
		Fill.SetActive(false);
		Empty.SetActive(true);
		Filled = false;
	}

}
