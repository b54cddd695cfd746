/*
 * Calls the OnUpdate and OnFixedUpdate of the other systems in a set order each frame and each
 * physics step. It also saves all state every 60 s and when the app pauses or quits, and tracks
 * the nearest pony offered through SetTargetPony. Target tracking depends on currentDistance being
 * reset at the start of Update and checked after the per-frame updates.
 */
using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	[SerializeField] PlayerController playerController;
	[SerializeField] CreatureManager creatureManager;
	[SerializeField] AIHappiness aiHappiness;
	[SerializeField] AIHappiness chatAIHappiness;
	[SerializeField] Chat ponyChat;
	[SerializeField] EggContoller eggController;
	[SerializeField] SettingsController settingsController;
	[SerializeField] GameAudioController audioController;
	[SerializeField] DayNightCycle dayNightCycle;
	[SerializeField] World world;
	[SerializeField] LoadChunks loadChunks;
	[SerializeField] GameObject ponyPanel;
	[SerializeField] GameObject ponyMount;

	float timeSinceLastSave = 0f;
	const float timeTillSave = 60.0f;
	
	private AVAIController targetAIController;
	private const float maxDistanceToPony = 15f;
	/// <summary>
	/// Limits the return notification to one per session.
	/// </summary>
	private bool setNotif;

	private float currentDistance = maxDistanceToPony;

	void Start()
	{
		// Stops the screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		dayNightCycle.OnStart();
		PluginInterface.NativeInstance.CancelNotifications();
		PluginInterface.GoogleAnalyticsInstance.LogPageView("Main Screen");
	}

	private void OnApplicationPause(bool pause) {
		if(pause){
			// The system may end a paused app without a quit, so play is saved here too.
			SaveAll();
			SetNotification();
		}
	}

	private void OnApplicationQuit(){
		//Save when the player exits the game
		SaveAll();
		SetNotification();
	}

	private void SetNotification() {
		if(!setNotif) {
			Debug.Log("AV SET NOTIFICATION");
			var messages = new[] {
				"Your dragons wants to go on an adventure!",
				"Your dragons are getting fired up, lets fly!",
				"Lets build something!",
				"Craft anything you can imagine!",
				"Your world is waiting to be created!",
				"Your world is at your fingertips!",
				"Craft your very own world!"
			};
			// Schedules a reminder 24 hours ahead with a randomly chosen message.
			PluginInterface.NativeInstance.SetNotification(DateTime.UtcNow.AddHours(24), "DRAGON CRAFT", messages[UnityEngine.Random.Range(0, messages.Length)]);
			setNotif = true;
		}
	}

	void Update()
	{
		// Reset to the 15 limit each frame; a SetTargetPony call made afterwards must come in
		// under it.
		currentDistance = maxDistanceToPony;

		loadChunks.OnUpdate(Time.deltaTime);
		playerController.OnUpdate(Time.deltaTime);

		creatureManager.OnUpdate(Time.deltaTime);

		// Adds up frame time; at 60 fps a save happens about every 3600 frames.
		if((timeSinceLastSave += Time.deltaTime) >= timeTillSave) {
			timeSinceLastSave = 0f;
			SaveAll();
		}

		// The panels receive the current target before the check below may clear it, so a lost
		// target hides the pony panel on the next frame.
		aiHappiness.SetPony(targetAIController);
		if(targetAIController != null) {
			ponyChat.TargetPony = targetAIController;
			chatAIHappiness.SetPony(targetAIController);
		} else {
			ponyPanel.SetActive(false);
		}
		aiHappiness.OnUpdate(Time.deltaTime);
		chatAIHappiness.OnUpdate(Time.deltaTime);

		// If no SetTargetPony call lowered the distance since the reset, no pony is in range and
		// the target is dropped.
		if(currentDistance == maxDistanceToPony)
			targetAIController = null;

		eggController.OnUpdate(Time.deltaTime);
		audioController.OnUpdate(Time.deltaTime);
		dayNightCycle.OnUpdate(Time.deltaTime);
	}

	void LateUpdate(){
		// Fire blocks update after every Update call in the frame.
		BlockFire.OnUpdate(Time.deltaTime);
	}

	public void SetTargetPony(AVAIController ponyController)
	{
		// Ignored while mounted. Otherwise the closest pony under 15 wins: ponies offered at 12
		// and then 9 leave the one at 9, and one at 16 is never taken. The mount button shows only
		// if that creature can be mounted.
		if(!playerController.firstPersonController.mounted) {
			float distance = Vector3.Distance(ponyController.transform.position, playerController.firstPersonController.transform.position);
			
			if(distance < currentDistance)
			{
				ponyPanel.SetActive(true);
				targetAIController = ponyController;

				if(targetAIController.creature.CanMount()){
					ponyMount.SetActive(true);
				} else {
					ponyMount.SetActive(false);
				}

				currentDistance = distance;
			}
		}
	}

	public AVAIController GetTargetPony(){
		return targetAIController;
	}

	public PlayerController GetPlayerController()
	{
		return playerController;
	}

	void FixedUpdate()
	{
		// Physics-rate updates receive the fixed time step.
		playerController.OnFixedUpdate(Time.fixedDeltaTime);
		creatureManager.OnFixedUpdate(Time.fixedDeltaTime);
	}

	private void SaveAll()
	{
		playerController.Save ();
		world.SaveAll();
		settingsController.SaveSettings();
		creatureManager.SaveCreatures();
		Serialization.SavePrefs();
	}
}
