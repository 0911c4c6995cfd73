using UnityEngine;

/// <summary>
/// Has no fields and nothing runs at start; attaching it changes nothing.
/// </summary>
public class GameModeManager : MonoBehaviour {



	// Use this for initialization
	void Start () {
		
	}
}
