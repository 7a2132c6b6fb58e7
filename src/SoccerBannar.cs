using UnityEngine;

public class SoccerBannar : MonoBehaviour {

	private float _currentOffset ;
	
	public float ScrollSpeed = 2;
	public SoccerBannar()
	{
		
	}
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		Material m = renderer.material;
		
		// The offset grows without bound; wrapping depends on the texture's repeat mode.
		_currentOffset += ScrollSpeed * Time.deltaTime;
		
		m.SetTextureOffset( "_MainTex", new Vector2( _currentOffset, 0 ) );		
	}
}
