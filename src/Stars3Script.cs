/*
 * Fills stars by index. FillUpTo(2) silently fills stars 0 and 1, while Fill plays a sound only
 * for a star not yet filled.
 */
using UnityEngine;
using static GhostBuster.Model;

public class Stars3Script : MonoBehaviour {
	public StarScript[] stars;
	public void FillUpTo(int no ){
		for(int i=0; i < no; i++){
			stars[i].ShowFill();
		}
	}

	public void Fill (int no){
		if(!stars[no].Filled){
			Sound.StarFillAudio();
			stars[no].ShowFill ();
		}
	}

}
