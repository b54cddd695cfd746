/*
 * Holds the game's clips and offers static helpers that play them through AudioManager.Manager,
 * using the Instance set in Awake. OnUpdate repeats footstep clips back to back while walking is
 * on, and starts the looping birdsong on its first call.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameAudioController : MonoBehaviour
{
	public static GameAudioController Instance;

	public AudioClip[] Walks;
	public AudioClip Place;
	public AudioClip Remove;
	public AudioClip Hatch;
	public AudioClip EnterWater;
	public AudioClip LeaveWater;
	public AudioClip BirdSong;
	public AudioClip Land;
	[HideInInspector]
	public AudioClip CurrentGrind;

	bool playingWalk = false;
	float timeTillNextWalk = 0f;
	
	bool playingBirds = false;
	
	private AudioClip walkClip;

	// Use this for initialization
	void Start()
	{
	}

	void Awake() {
		Instance = this;
	}

	// Update is called once per frame
	public void OnUpdate(float deltaTime)
	{
		timeTillNextWalk -= deltaTime;

		// Once the current step clip has run its length, the flag is cleared so PlayWalk picks a
		// new random step. StopWalk clears the flag to end the cycle.
		if(playingWalk && timeTillNextWalk <= 0) {
			playingWalk = false;
			PlayWalk();
		}

		// playingBirds is never cleared, so the birdsong is started once.
		if(!playingBirds)
		{
			playingBirds = true;
			PlayBirds();
		}
	}

	public void ResetSounds()
	{
	}

	//stop music from playing
	public static void PauseMusic(){
		// Mutes the AudioSource on the main camera, not the AudioManager pool.
		Camera.main.GetComponent<AudioSource>().mute = true;
	}
	
	//resume music if player unpauses game
	public static void ResumeMusic(){
		Camera.main.GetComponent<AudioSource>().mute = false;
	}

	public static void PlayWalk() {
		// Ignored while a step is under way, so callers can call it every frame.
		if(!Instance.playingWalk) {
			Instance.walkClip = Instance.Walks[Random.Range(0, Instance.Walks.Length)];
			AudioManager.Manager.PlaySound(Instance.walkClip);
			// The next step is due when this clip ends.
			Instance.timeTillNextWalk = Instance.walkClip.length;
			Instance.playingWalk = true;
		}
	}

	public static void PlayPlace() {
		AudioManager.Manager.PlaySound(Instance.Place);
	}

	public static void PlayRemove() {
		AudioManager.Manager.PlaySound(Instance.Remove);
	}

	public static void PlayBirds() {
		AudioManager.Manager.PlaySoundLooping(Instance.BirdSong, 0.3f);
	}

	public static void PlayWaterEnter() {
		AudioManager.Manager.PlaySound(Instance.EnterWater);
	}
	public static void PlayWaterExit() {
		AudioManager.Manager.PlaySound(Instance.LeaveWater);
	}

	public static void PlayHatchEgg() {
		AudioManager.Manager.PlaySound(Instance.Hatch);
	}

	public static void StopWalk() {
		Instance.playingWalk = false;
		// Stops the clip last chosen by PlayWalk.
		AudioManager.Manager.StopSound(Instance.walkClip);
	}

	public static void PlayLand() {
		AudioManager.Manager.PlaySound(Instance.Land);
	}
}
