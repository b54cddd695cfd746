/*
 * Shows one dialog at a time through a static instance set in Awake. Show fills the title and
 * message, picks the buttons by type, stores the callback and opens the panel. Each button handler
 * passes its response to Answer, which calls the stored callback once. Before any Awake has run,
 * Show does nothing and IsShowingDialog reports false.
 */
using System;
using UnityEngine;
using TMPro;

/// <summary>
/// The one dialog panel of the main scene. A button answers it: the panel closes before the
/// callback runs, so a callback may Show the next dialog.
/// </summary>
public class AVMessageBox : MonoBehaviour {

	[SerializeField]
	private GameObject panel;
	[SerializeField]
	private TextMeshProUGUI titleText;
	[SerializeField]
	private TextMeshProUGUI messageText;
	[SerializeField]
	private GameObject yesButton;
	[SerializeField]
	private GameObject noButton;
	[SerializeField]
	private GameObject okButton;

	private Action<AVMsgBoxResponse> callback;

	private static AVMessageBox _Instance;

	/// <summary>
	/// If several of these wake, the last one becomes the instance that Show uses.
	/// </summary>
	void Awake() {
		_Instance = this;
	}

	public static void Show(string title, string message, AVMsgBoxType type, Action<AVMsgBoxResponse> callback) {
		if (_Instance != null) {
			_Instance.titleText.text = title;
			_Instance.messageText.text = message;
			// YES_NO shows the yes and no buttons and hides ok; OK shows only ok.
			_Instance.yesButton.SetActive (type == AVMsgBoxType.YES_NO);
			_Instance.noButton.SetActive (type == AVMsgBoxType.YES_NO);
			_Instance.okButton.SetActive (type == AVMsgBoxType.OK);
			_Instance.callback = callback;
			_Instance.panel.SetActive (true);
		}
	}

	public static bool IsShowingDialog() {
		return _Instance != null && _Instance.panel.activeSelf;
	}

	public void YesPressed() {
		Answer (AVMsgBoxResponse.YES);
	}

	public void NoPressed() {
		Answer (AVMsgBoxResponse.NO);
	}

	public void OkPressed() {
		Answer (AVMsgBoxResponse.OK);
	}

	private void Answer(AVMsgBoxResponse response) {
		// Clearing the field before the call means a Show made inside the callback keeps the
		// callback it stores.
		Action<AVMsgBoxResponse> answered = callback;
		callback = null;
		panel.SetActive (false);
		if (answered != null) {
			answered (response);
		}
	}
}
