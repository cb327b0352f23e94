using UnityEngine;

public class FaceToCamera : MonoBehaviour {
	
	//reverse face dir
	public bool isReverse = false;
	
	//auto update direction every seconds.
	const float INTERVAL_TIME = 2.0f; 
	float waitTime = 0;
	
	// Use this for initialization
	void Awake () {
		updateFaceDirection();
	}
	
	void OnEnable()
	{
		updateFaceDirection();	
	}
	
	// Update is called once per frame
	void Update () {
		waitTime+=Time.deltaTime;
		
		if (waitTime >= INTERVAL_TIME)
		{
			waitTime = 0;
			updateFaceDirection();
		}
	}
	
	void updateFaceDirection()
	{
		//face to camera.
		if (Camera.main == null)
			return;
		
		Ray r = Camera.main.ScreenPointToRay(new Vector3(Camera.main.pixelWidth / 2 ,Camera.main.pixelHeight / 2 , 0));
		Vector3 v = r.direction;
		
		if (isReverse)
		{
			v = -v;
		}
		
		// LookAt needs a point, so the object's own position plus the direction gives a target
		// that points the same way as the camera.
		Vector3 newV = transform.position + v;
		
		transform.LookAt(newV);
	}
}
