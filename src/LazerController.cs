/*
 * Fires a laser from low on the right of the screen toward its centre. Both line renderers grow
 * from zero length over 0.2 seconds with iTween, and OnFireComplete is raised when the beam is
 * done.
 */
using UnityEngine;
using GhostBuster;

public class LazerController : MonoBehaviour {

	public  System.Action OnFireComplete;
	public LineRenderer lazerOuter;
	public LineRenderer lazerInner;
	public bool firing;
	
	Camera lCamera;
	float textureOffset;

	// Use this for initialization
	void Start () {

		lCamera = GetComponent<Camera>();
	
	}

	public void FireLazer()
	{



		// The target is 200 units along the ray through the screen centre. The start point is at
		// 85% of the screen width, half a screen height below the bottom edge, and 10 units in
		// front of the camera.
		Ray ray = lCamera.ScreenPointToRay(new Vector3(Screen.width *0.5f, Screen.height * 0.5f, 0));
		Vector3 view = Vector3.zero;
		view.x = Screen.width * 0.85f;
		view.y = -Screen.height * 0.5f;
		view.z = 10;
		FireLaser(lCamera.ScreenToWorldPoint(view), ray.GetPoint(200));
	}
	
	public void FireLaser(Vector3 from,Vector3 to)
	{

		firing = true;
		lazerOuter.enabled = true;
		lazerOuter.SetPosition(0, from);
		lazerOuter.SetPosition(1, from);
		lazerInner.enabled = true;
		lazerInner.SetPosition(0, from);
		lazerInner.SetPosition(1, from);
		
		iTween.ValueTo(this.gameObject, iTween.Hash("from", from, "to", to, "onupdate", "LaserUpdate", "time", 0.2f, "oncomplete", "LaserComplete", "easeType", iTween.EaseType.easeOutExpo));

		Model.Sound.LaserAudio();
	}

	void LaserUpdate(Vector3 pos)
	{
		lazerOuter.SetPosition(1, pos);
		lazerInner.SetPosition(1, pos);
	}

	void LaserComplete()
	{

		firing = false;
		lazerOuter.enabled = false;
		lazerInner.enabled = false;

		if(OnFireComplete != null)
		OnFireComplete();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(firing)
		{
			textureOffset -= Time.deltaTime *2;
			// The offset falls by 2 per second and wraps by 10, so it stays between -10 and 0.
			if(textureOffset < -10) {
				textureOffset += 10;
			}
			lazerOuter.sharedMaterials[0].SetTextureOffset("_MainTex", new Vector2(textureOffset, 0));
		}
	}
}
