/*
 * On Awake, moves the object to one randomly chosen spawn point, copying its position and local
 * rotation.
 */
using UnityEngine;

public class PlayerPositionSwitcher : MonoBehaviour {


	public Transform[] randomPoints;

	// Use this for initialization
	void Awake () {
		// Integer Random.Range excludes its maximum, so i lies in 0..Length-1.
		int i = Random.Range (0, randomPoints.Length);
		transform.position = randomPoints [i].position;
		transform.localEulerAngles = randomPoints[i].localEulerAngles;
	
	}

}
