/*
 * Ties the player's input, first-person movement, riding, timed flying and held block together.
 * Start connects the input controller to this camera and instance, publishes the instance in
 * PlayerCont, restores the saved position and subscribes to the ads plugin's video event. OnUpdate
 * and OnFixedUpdate receive their deltas from outside and forward them to the input and
 * first-person controllers, while OnUpdate also counts down the fly timer. ToggleFlying offers a
 * video when no fly time is left, and VideoWatched refills the timer. avPony records the current
 * mount, so MountUp and Dismount act only from the matching state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

using CydaTec;
using TMPro;
using ControlFreak2;

public class PlayerController : MonoBehaviour
{
	public AVFirstPersonController firstPersonController;

	[SerializeField]
	private AVInputController inputController;

	[SerializeField]
	private Camera mainCamera;

	private AVAIController avPony;

	[SerializeField]
	private AudioSource audio;
	[SerializeField]
	private Animator anim;

	private GameObject heldBlockModel;

	[SerializeField]
	private Transform blockHolder;

	/// <summary>
	/// Set in Start, so it refers to the most recently started instance.
	/// </summary>
	public static PlayerController PlayerCont;

	[SerializeField]
	private World world;

	[HideInInspector]
	public BlockObj.BlockType EquippedBlockType = BlockObj.BlockType.None; 

	// Hashes
	int digHash = Animator.StringToHash("Dig");

	// Current tools
	BlockObj currentBlockObj;

	// Flying
	float flyTimeRemaining;
	[SerializeField]
	TextMeshProUGUI flyTimeRemainingText;
	[SerializeField]
	TouchButton flyButton;

	void Start()
	{
		inputController.mainCam = mainCamera;
		inputController.playerController = this;

		avPony = null;

		PlayerCont = this;

		LoadPosition();

		// Subscribed in Start and removed in OnDestroy, so the ads plugin keeps no reference to a
		// destroyed instance.
		PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
	}

	void OnDestroy()
	{
		PluginInterface.UnityAdsInstance.OnVideoWatched -= VideoWatched;
	}

	void LoadPosition()
	{
		firstPersonController.transform.position = Serialization.GetPlayerPos(world);
	}

	public void SetEquippedBlock(BlockObj block)
	{
		currentBlockObj = block;

		if(block == null)
		{
			EquippedBlockType = BlockObj.BlockType.None;
			return;
		}

		EquippedBlockType = block.Type;

		if(heldBlockModel != null)
			Destroy(heldBlockModel);

		// The held model is a fresh copy of the block's model, parented to blockHolder, placed at
		// its origin and turned 90 degrees about X.
		heldBlockModel = Instantiate(block.Model);

		heldBlockModel.transform.parent = blockHolder;
		heldBlockModel.transform.localPosition = Vector3.zero;
		heldBlockModel.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
	}

	public Block GetEquippedBlock()
	{
		// With no tool set, a new BlockAir is returned instead of null.
		if(currentBlockObj != null)
			return currentBlockObj.GetEquippedBlock();
		else
			return new BlockAir();
	}

	public void OnUpdate(float deltaTime) 
	{
		inputController.OnUpdate(deltaTime);
		firstPersonController.OnUpdate(deltaTime);

		if(flyTimeRemaining > 0)
		{
			// Shown before the decrement as minutes and two-digit seconds, e.g. 125.7 seconds
			// gives 125 / 60 = 2 and 125 % 60 = 5, so "2:05".
			flyTimeRemainingText.text = string.Format("{0}:{1:00}", (int)flyTimeRemaining / 60, (int)flyTimeRemaining % 60);
			flyTimeRemaining -= deltaTime;

			// Runs only on the frame the timer crosses zero, and resets the fly button only if the
			// player is flying.
			if(flyTimeRemaining <= 0)
			{
				if(firstPersonController.fly)
				{
					flyButton.ChangeToggleState(false, true);
				}
			} 
		}
		else
		{
			flyTimeRemainingText.text = string.Empty;
		}
	}

	public void MountUp(AVAIController pony)
	{
		// A second MountUp while already riding is ignored; the fly button is switched off and
		// hidden for the whole ride.
		if(avPony == null)
		{
			// Disable flying button
			flyButton.ChangeToggleState(false, true);
			flyButton.gameObject.SetActive(false);

			firstPersonController.mounted = true;
			pony.MountUp(firstPersonController.cam.transform);

			if(pony.Flying) 
			{
				audio.Play();
				firstPersonController.fly = true;
			}

			avPony = pony;
		}
	}

	public void Dismount()
	{
		// Flying is cleared here whatever fly time remains.
		if(avPony != null)
		{
			// Enable flying button
			flyButton.gameObject.SetActive(true);

			audio.Pause();
			avPony.Dismount();
			avPony = null;

			firstPersonController.mounted = false;
			firstPersonController.fly = false;
		}
	}

	public void ToggleFlying(bool flying)
	{
		// Does nothing while mounted; switching flying off needs no fly time.
		if(!firstPersonController.mounted)
		{
			if(flying)
			{
				if(flyTimeRemaining <= 0)
				{
					AVMessageBox.Show("Flying", "Would you like to watch a video to enable flying for 10 minutes?", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response) {

						if(response == AVMsgBoxResponse.YES)
						{
							// The result arrives later through VideoWatched with the same "Fly"
							// id.
							PluginInterface.UnityAdsInstance.ShowVideo("Fly");
						}
						else if (response == AVMsgBoxResponse.NO)
						{
							flyButton.ChangeToggleState(false, true);
						}

						return;
					});

				}
				else
				{
					firstPersonController.fly = flying;
				}
			}
			else
			{
				firstPersonController.fly = flying;
			}
		}
	}

	void VideoWatched(string videoId)
	{
		if (videoId == "Fly")
		{
			flyTimeRemaining = GameConstants.FlyTime;
			StartCoroutine(ForceFly());
		}
	}

	System.Collections.IEnumerator ForceFly()
	{
		// Switches the button and flying on after the event handler has returned, at the end of
		// the frame.
		yield return new WaitForEndOfFrame();
		flyButton.ChangeToggleState(true, true);
		firstPersonController.fly = true;
	}

	public void OnFixedUpdate(float fixedDeltaTime) 
	{
		firstPersonController.OnFixedUpdate(fixedDeltaTime);
	}

	// Dig
	public void Dig()
	{
		anim.SetTrigger(digHash);
	}

	public void Save()
	{
		// Stored per world and read back by LoadPosition in Start.
		Serialization.SavePlayerPos(firstPersonController.transform.position, world);
	}
}
