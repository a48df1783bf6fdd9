using UnityEngine;

public class RealTimer : MonoBehaviour {
	
	private float lastInterval;  // Last interval end time
	private float frames = 0; // Frames over current interval
	private double updateInterval = 0.5; 
	private float fps;
	// Use this for initialization
	void Start () {
		// Unscaled clock, so the reading stays valid when timeScale is changed or zero.
		this.lastInterval = Time.realtimeSinceStartup;
		this.frames = 0;
	}
	
	// Update is called once per frame
	void Update () {
		++this.frames;
		float timeNow = Time.realtimeSinceStartup;
		if( timeNow > this.lastInterval + this.updateInterval )
		{
			
			// Averages over the whole window rather than one frame, e.g. 30 frames in 0.5 s gives
			// 60 fps.
			this.fps = this.frames / (timeNow - this.lastInterval );
			this.frames = 0;
			
			this.lastInterval = timeNow;
		}

	}
	
	public float GetFPS(){
		return this.fps;
	}
}
