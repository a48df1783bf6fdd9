using UnityEngine;

public class OfflineAssetBundles : MonoBehaviour {
	
	public GameObject lily;
	public GameObject cow;
	public AudioClip musicDesert;
	public AudioClip musicForest;
	public AudioClip musicForestWithStream;
	public AudioClip musicIceMountain;
	public AudioClip musicWorldMap;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	/// <summary>
	/// 0 is lily, 1 is cow; any other number, negatives included, falls back to lily.
	/// </summary>
	public GameObject GetCharacter(int num){
		switch(num){
			case 0:
				return lily;
			case 1:
				return cow;
		}
		return lily;
	}
}
