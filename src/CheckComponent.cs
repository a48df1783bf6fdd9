/*
 * Unity component whose Start hook does nothing.
 */
using UnityEngine;


public class CheckComponent : MonoBehaviour {
	void Start () {
	}
}
