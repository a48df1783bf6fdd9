/*
 * Logs each string sent on ChangingStateDebug as a warning while enabled.
 */
using UnityEngine;

public class DebugGameStateClass : MonoBehaviour {

	void OnEnable () {
		Messenger<string>.AddListener("ChangingStateDebug",ChangingState);
	}
	
	void OnDisable () {
		Messenger<string>.RemoveListener("ChangingStateDebug",ChangingState);
	}

		void ChangingState (string str){
			Debug.LogWarning(str);
		}
}
