/*
 * Holds a MonoBehaviour whose Start and Update methods do nothing.
 */
using UnityEngine;

public class JSonRead : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
