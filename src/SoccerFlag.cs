using UnityEngine;

public class SoccerFlag : MonoBehaviour {

	
	float _startY;
	
	public float WaveSpeed = 10;
	
	public float WaveStrength = 10;
	
	public SoccerFlag()
	{
		
	}
	
	// Use this for initialization
	void Start () {
		// The base yaw is stored once, so the wave swings around the starting heading.
		_startY = transform.eulerAngles.y;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// Yaw swings by up to WaveStrength degrees either side of the start.
		Vector3 euler = new Vector3( transform.eulerAngles.x, _startY + Mathf.Sin( Time.time * WaveSpeed) * WaveStrength,transform.eulerAngles.z);
		transform.eulerAngles = euler;
	}
}
