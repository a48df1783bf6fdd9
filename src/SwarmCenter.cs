/*
 * Spins around y at speed degrees per second from a random heading.
 */
using System;
using UnityEngine;

public class SwarmCenter : MonoBehaviour
{
	public float speed;
	
	void Start()
	{
		transform.Rotate(new Vector3(0,UnityEngine.Random.Range(0f,360f),0));
	}
	
	void Update ()
	{
		transform.Rotate( new Vector3(0, speed * Time.deltaTime, 0) );
	}
}
