/*
 * Loads the stored sound and quality settings, shows them on the settings toggles and applies
 * them: sound as the global listener volume, quality as the game camera's far clip distance.
 * Toggle callbacks change the values in memory, and SaveSettings stores them. Video ad events mute
 * sound while a video plays and then restore the player's choice.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsController : MonoBehaviour {

	[SerializeField]
	private Toggle soundOn;
	[SerializeField]
	private Toggle soundOff;

	[SerializeField]
	private Toggle lowQuality;
	[SerializeField]
	private Toggle mediumQuality;
	[SerializeField]
	private Toggle highQuality;

	[SerializeField]
	private Camera gameCamera;

	private bool isSoundOn = true;
	/// <summary>
	/// 0 is low and 1 is medium; any other value counts as high, both here and in SetQuality.
	/// </summary>
	private int quality = 2;

	[SerializeField]
	private TextMeshProUGUI version;

	[SerializeField]
	private GameObject settingsPanel;

	[SerializeField]
	private InventoryController inventoryController;

	void Start() {
		PluginInterface.UnityAdsInstance.OnVideoShown += MuteForVideo;
		PluginInterface.UnityAdsInstance.OnVideoDismissed += UnmuteForVideo;

		isSoundOn = Serialization.GetSoundOn ();
		quality = Serialization.GetQuality ();

		if (isSoundOn) {
			soundOff.isOn = false;
			soundOn.isOn = true;
		} else {
			soundOff.isOn = true;
			soundOn.isOn = false;
		}

		SetAudio (isSoundOn);
		if (quality == 0) {
			lowQuality.isOn = true;
			mediumQuality.isOn = false;
			highQuality.isOn = false;
		} else if (quality == 1) {
			lowQuality.isOn = false;
			mediumQuality.isOn = true;
			highQuality.isOn = false;
		} else {
			lowQuality.isOn = false;
			mediumQuality.isOn = false;
			highQuality.isOn = true;
		}
		SetQuality (quality);
		version.text = "V:" + Application.version;
	}

	void OnDestroy() {
		PluginInterface.UnityAdsInstance.OnVideoShown -= MuteForVideo;
		PluginInterface.UnityAdsInstance.OnVideoDismissed -= UnmuteForVideo;
	}

	/// <summary>
	/// Toggle changes are not stored until this runs.
	/// </summary>
	public void SaveSettings() {
		Serialization.SaveSettings (isSoundOn, quality);
	}

	public void ToggleSound(bool On) {
		isSoundOn = On;
		SetAudio (On);
	
	}

	private void SetAudio(bool On) {
		if (On) {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}
	}

	/// <summary>
	/// Calls with false are ignored, so only the option being switched on sets quality.
	/// </summary>
	public void ToggleLow(bool On) {
		if (On) {
			quality = 0;
			SetQuality (0);
		}
	}

	public void ToggleMedium(bool On) {
		if (On) {
			quality = 1;
			SetQuality (1);
		}
	}

	public void ToggleHigh(bool On) {
		if (On) {
			quality = 2;
			SetQuality (2);
		}
	}

	private void SetQuality(int quality) {
		if (quality == 0) {
			gameCamera.farClipPlane = GameConstants.DrawDistanceLow;
		} else if (quality == 1) {
			gameCamera.farClipPlane = GameConstants.DrawDistanceMedium;
		} else {
			gameCamera.farClipPlane = GameConstants.DrawDistanceHigh;
		}
	}

	/// <summary>
	/// Device model, type and OS go in the body, and subject and body are escaped so spaces and
	/// symbols survive in the link.
	/// </summary>
	public void ContactUs() {

		string email = "support@gamestudio.example";
        string subject = "Dragon Craft " + Application.version;
		string myBody = " MODEL " + SystemInfo.deviceModel + " TYPE " + SystemInfo.deviceType + " OS " + SystemInfo.operatingSystem;
		Application.OpenURL("mailto:" + email + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(myBody));
	}

    public void PrivacyPolicy() {
        Application.OpenURL("https://www.gamestudio.example/privacy.php");
    }

    public void TermsOfService() {
        Application.OpenURL("https://www.gamestudio.example/tos.php");
    }

	void MuteForVideo() {
		SetAudio(false);
	}

	/// <summary>
	/// Restores the player's choice rather than forcing sound on, so a muted game stays muted after
	/// a video.
	/// </summary>
	void UnmuteForVideo() {
		SetAudio(isSoundOn);
	}

	/// <summary>
	/// Escape acts only while the settings panel is open: it closes the panel and hides the banner.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (settingsPanel.activeSelf) {
				settingsPanel.SetActive(false);
				inventoryController.HideBanner ();
			}
		}
	}
}
