using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; attaching it adds no startup or per-frame work.
/// </summary>
public class WinDisposeManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	
	}
}
