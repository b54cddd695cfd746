/*
 * Shows how many more videos a block needs, or hides the badge once none remain.
 */
using UnityEngine;
using TMPro;

public class InventoryVideoIcon : MonoBehaviour {

	[SerializeField]
	private GameObject icon;

	[SerializeField]
	private TextMeshProUGUI videoAmount;

	public void SetVideosLeft(int amount) {
		videoAmount.text = amount.ToString ();
	}

	public void Hide() {
		icon.SetActive (false);
	}
}
