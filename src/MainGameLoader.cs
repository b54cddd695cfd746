/*
 * Starts loading the NewVoxelGeneration scene asynchronously and logs when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainGameLoader : MonoBehaviour {

	IEnumerator Start ()
	{
		AsyncOperation async = Application.LoadLevelAsync ("NewVoxelGeneration"); 
		yield return async;
		Debug.Log("Loading complete");
	}
}
