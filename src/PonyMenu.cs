using UnityEngine;
using UnityEngine.EventSystems;

public class PonyMenu : MonoBehaviour {

	[SerializeField]
	private GameManager gameManager;

	[SerializeField]
	private Chat chat;

	[SerializeField]
	private GameObject dismountButton;

	[SerializeField]
	private GameObject fireButton;

	/// <summary>
	/// The dragon that the Love video was asked for; it gets the reward even if the target changes
	/// while the video plays.
	/// </summary>
	private AVAIController lovedPony;

	private void Start() {
		// The handler also receives the video ids meant for other screens; it is removed in OnDestroy.
		PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
	}

	private void OnDestroy() {
		PluginInterface.UnityAdsInstance.OnVideoWatched -= VideoWatched;
	}

	public void MountPony() {
		if (gameManager.GetTargetPony () != null) {
			if (gameManager.GetTargetPony ().creature.CanMount()) {
				gameManager.GetPlayerController ().MountUp (gameManager.GetTargetPony ());

				dismountButton.SetActive (true);

				// Only dragons get the fire button.
				if (gameManager.GetTargetPony () is AVDragonController) {
					fireButton.SetActive (true);
				}
			}
		}
	}

	public void ToggleChat() {
		chat.ToggleChat ();
	}

	public void LoveButton() {

		if (gameManager.GetTargetPony () != null) {
			// Chatting holds the dragon while the prompt is open, and both answers release it.
			gameManager.GetTargetPony ().Chatting = true;
			AVMessageBox.Show ("Dragon Happiness", "Would you like to watch a video for max dragon happiness?", 
				AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) => {

					switch (response) {
					case AVMsgBoxResponse.YES:
						gameManager.GetTargetPony().Chatting = false;
						lovedPony = gameManager.GetTargetPony();
						PluginInterface.UnityAdsInstance.ShowVideo ("Love");
						break;
					default:
						gameManager.GetTargetPony().Chatting = false;
						break;
					}
				});
		}
	}

	private void VideoWatched(string videoId) {
		if (videoId == "Love" && lovedPony != null) {
			Debug.Log ("GAME " + gameManager);
			Debug.Log ("TARGET " + gameManager.GetTargetPony ());
			// Happiness is set to the full value of 1.
			lovedPony.creature.Happiness = 1;
			lovedPony = null;
		}
	}
}
