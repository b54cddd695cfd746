/*
 * Animates a loading screen until Hide is called: the title gains zero to three dots on a fixed
 * interval, and each full cycle brings a new random subtitle. The static Showing flag and instance
 * let other code end it without a reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;
using TMPro;

public class Loading : MonoBehaviour {

	[SerializeField]
	private TextMeshProUGUI LoadingText;
	[SerializeField]
	private TextMeshProUGUI LoadingSubText;
	private float timeBetweenLoadingTextUpdate = 0.6f;
	private float timeSinceLoadingTextUpdate = 0;
	private int loadingCycleCount = 0;

	[SerializeField]
	private GameObject loadingPanel;


	private static Loading _Instance;

	public void Start() {
		// This first subtitle stays in the list, so it can appear again later.
		LoadingSubText.text = loadingSubTextStrings [Random.Range(0, loadingSubTextStrings.Count)];

		_Instance = this;
	}

	public static bool Showing = true;

	void Update () {
		if (Showing) {
			timeSinceLoadingTextUpdate += Time.deltaTime;

			if (timeSinceLoadingTextUpdate >= timeBetweenLoadingTextUpdate) {
				// Example: the count steps 1, 2, 3, 0 every 0.6 seconds, giving one, two, three,
				// then no dots.
				loadingCycleCount = (loadingCycleCount + 1) % 4;
				timeSinceLoadingTextUpdate = 0;


				string caption = "BUILDING WORLD";
				for (int i = 0; i < loadingCycleCount; i++) {
					caption += ".";
				}

				LoadingText.text = caption;

				// Each subtitle drawn here is removed, so none repeats; once the list is empty the
				// last one stays.
				if (loadingCycleCount == 0 && loadingSubTextStrings.Count > 0) {
					int pos = Random.Range (0, loadingSubTextStrings.Count);
					LoadingSubText.text = loadingSubTextStrings [pos];
					loadingSubTextStrings.RemoveAt (pos);
				}
			}
		}
	}

	/// <summary>
	/// If no instance has started, this does nothing and Showing stays true; otherwise the
	/// animation stops at once and the panel hides one second later.
	/// </summary>
	public static void Hide() {
		if (_Instance != null) {
			Showing = false;
			_Instance.StartCoroutine (_Instance.HidePanel ());
		}
	}

	private IEnumerator HidePanel() {
		yield return new WaitForSeconds (1f);
		_Instance.loadingPanel.SetActive (false);
	}

	List<string> loadingSubTextStrings = new List<string>() {
		"CUTTING OUT CAVES", "LAYING DOWN LAKES", "MOULDING MOUNTAINS", "CRAFTING CLOUDS", "PRANCIFYING PONIES", 
		"GROWING GRASS", "VOXELIZING VISTAS", "MATTIFYING MINES", "COORDINATING COMPASS", "FORMING FAIRIES", 
		"WETTING WATER", "SCULPTING SKY", "RECTIFYING ROCKS", "CONJURING CUBES", "FABRICATING FLOWERS", "SAMPLING SPARKLES" };
}
