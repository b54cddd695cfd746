/*
 * Builds the inventory menu of block and dragon buttons, tracks which quick-select slot gets the
 * next picked block, and ties menu actions to rewarded videos, interstitials and a one-time rating
 * prompt. Start calls SetupInventory, which sorts blocks by videos needed, draws each icon with a
 * render camera that is on only for that step, and fills the first four slots. Rewarded video
 * results come back through VideoWatched, which either opens the egg screen or raises the stored
 * video count and refreshes the lock badges. Update advances the interstitial, rating and news
 * timers, and ToggleInventory reads them when the panel closes.
 */
using System.Collections.Generic;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using UnityEngine.UI;

public class InventoryController : MonoBehaviour {
	[SerializeField]
	private BlockUIItem[] selectionButtons;

	/// <summary>
	/// Sorted in place by videos needed during setup, so index order matches unlock order and the
	/// first four entries fill the selection slots.
	/// </summary>
	[SerializeField]
	private BlockObj[] blockObjs;
	private List<BlockObj> blockObjsList;

	[SerializeField]
	private GameObject blockButtonPrefab;

	[SerializeField]
	private GameObject ponyButtonPrefab;

	[SerializeField]
	private Transform basicBlockButtonHolder;

	[SerializeField]
	private Transform specialBlockButtonHolder;

	[SerializeField]
	private Transform flowerBlockButtonHolder;

	[SerializeField]
	private Transform houseBlockButtonHolder;

	[SerializeField]
	private Transform ponyBlockButtonHolder;

	/// <summary>
	/// Slot that the next block picked from the inventory goes into; block button listeners read
	/// this field at click time.
	/// </summary>
	private int selectedPos = 0;

	[SerializeField]
	private GameObject InventoryPanel;

	[SerializeField]
	private Camera renderCam;

	[SerializeField]
	private Camera ponyRenderCam;

	[SerializeField]
	private CreatureManager creatureManager;

	[SerializeField]
	private Transform playerTransform;

	/// <summary>
	/// Keyed by type so later unlock changes can find a button; Dictionary.Add throws on a repeated
	/// key, so each type must appear once.
	/// </summary>
	private Dictionary<Creature.CreatureType, GameObject> ponyButtons;
	private Dictionary<BlockObj.BlockType, GameObject> blockButtons;

	[SerializeField]
	private GameObject eggMenu;

	[SerializeField]
	private GameObject screenSpaceCanvas;

	[SerializeField]
	private GameObject worldSpaceCanvas;

	[SerializeField]
	private GameObject playerControls;

	[SerializeField]
	private GameObject playerInteraction;

	/// <summary>
	/// Each interval has a timer that starts at zero and grows in Update, so the first prompt of
	/// each kind can come only after a full interval.
	/// </summary>
	private const float timeBetweenInterstital = GameConstants.TimeBetweenInterstitials;
	private float timeSinceInterstital;

	private const float timeBetweenRate = GameConstants.TimeTillRate;
	private float timeSinceRate;

	private const float timeBetweenNews = GameConstants.TimeBetweenNews;
	private float timeSinceNews;

	/// <summary>
	/// Cached copy of the stored rated flag, loaded in SetupInventory and set once the rating
	/// question has been shown.
	/// </summary>
	private bool rated;

	[SerializeField]
	private GameObject exclamationMark;
	[SerializeField]
	private Toggle newsToggle;

	[SerializeField]
	private GameObject directionalLight;

	// Use this for initialization
	void Start () {
		SetupInventory ();
		
		PluginInterface.AdmobInstance.Create ();
		PluginInterface.UnityAdsInstance.Create ();
		PluginInterface.HouseAdInstance.Create ();
		// These handlers are added here and removed in OnDestroy, so the plugin instance keeps
		// no reference to a destroyed controller.
		PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
		PluginInterface.UnityAdsInstance.NoVideoAvailable += NoVideosAvailable;
	}

	void OnDestroy () {
		PluginInterface.UnityAdsInstance.OnVideoWatched -= VideoWatched;
		PluginInterface.UnityAdsInstance.NoVideoAvailable -= NoVideosAvailable;
	}

	/// <summary>
	/// OrderBy is a stable sort, so blocks with equal VideosToUnlock keep their inspector order;
	/// the sorted result replaces blockObjs.
	/// </summary>
	void SortBlockObjs() {
		blockObjsList = blockObjs.ToList ();
		blockObjsList = blockObjsList.OrderBy (o => o.VideosToUnlock).ToList ();
		blockObjs = blockObjsList.ToArray ();
	}

	void SetupInventory() {
		rated = Serialization.GetRated ();
		SortBlockObjs ();

		ponyButtons = new Dictionary<Creature.CreatureType, GameObject> ();
		blockButtons = new Dictionary<BlockObj.BlockType, GameObject> ();

		// The block render camera is switched on only while the CreateMenuIcon calls below run,
		// and off again after the loop.
		renderCam.gameObject.SetActive (true);
		int videosWatched = Serialization.GetVideosWatched ();
		//Setup block buttons
		Color transparent = new Color (1f, 1f, 1f, 0.5f);
		for (int i = 0; i < blockObjs.Length; i++) {
			GameObject blockButton = Instantiate (blockButtonPrefab);
			blockButton.GetComponentInChildren<Text> ().text = "";
			// Category picks the holder panel: Pony-category blocks go to the special holder, and
			// a category with no case leaves the button without a holder parent.
			switch (blockObjs [i].Category) {
			case BlockObj.BlockCategory.Basic:
				blockButton.transform.parent = basicBlockButtonHolder;
				break;
			case BlockObj.BlockCategory.Flower:
				blockButton.transform.parent = flowerBlockButtonHolder;
				break;
			case BlockObj.BlockCategory.House:
				blockButton.transform.parent = houseBlockButtonHolder;
				break;
			case BlockObj.BlockCategory.Pony:
				blockButton.transform.parent = specialBlockButtonHolder;
				break;
			}	
			// Copied into loop-scoped locals so each click listener captures its own block and
			// image rather than the loop's last values.
			BlockObj blockObj = blockObjs [i];
			RawImage raw = blockButton.GetComponentInChildren<RawImage> ();

			// Locked blocks get a white tint at half alpha; UpdateBlockButtons later sets plain
			// white to restore full opacity.
			if (!blockObj.CheckIfUnlocked ()) {
				raw.color = transparent;
			}
			
			
			// CreateMenuIcon receives the camera and the image; the graphic it returns becomes the
			// button's target graphic for press feedback.
			blockButton.GetComponentInChildren<Button> ().targetGraphic = blockObjs [i].CreateMenuIcon (renderCam, raw);
			// selectedPos is read when the button is clicked, not now, so a picked block goes into
			// whichever slot was selected last.
			blockButton.GetComponentInChildren<Button> ().onClick.AddListener (() => SetSelectionButton(blockObj, raw, selectedPos));
			blockButton.GetComponent<RectTransform> ().localScale = new Vector3 (3, 3, 3);
			blockButtons.Add (blockObj.Type, blockButton);

			// Example: a block needing 3 videos with 1 watched shows 2 on its badge; with 3 or
			// more watched the badge is hidden.
			if (blockObjs [i].VideosToUnlock <= videosWatched) {
				blockButton.GetComponentInChildren<InventoryVideoIcon> ().Hide ();
			} else {
				blockButton.GetComponentInChildren<InventoryVideoIcon> ().SetVideosLeft (blockObjs [i].VideosToUnlock - videosWatched);
			}
		}
		renderCam.gameObject.SetActive (false);

		ponyRenderCam.gameObject.SetActive (true);

		//Setup pony buttons
		foreach (Creature.CreatureType type in System.Enum.GetValues(typeof(Creature.CreatureType))) {
			// One button per CreatureType value; unlocked dragons get a white icon tint, locked
			// ones black.
			GameObject ponyButton = Instantiate (ponyButtonPrefab);
			ponyButton.GetComponentInChildren<Text> ().text = "";
			ponyButton.transform.parent = ponyBlockButtonHolder;

			// A Creature set only to this type is passed to creatureManager.CreateMenuIcon so the
			// icon matches the type.
			Creature creature = new Creature ();
			creature.Type = type;

			RawImage raw = ponyButton.GetComponentInChildren<RawImage> ();
			if (Serialization.GetCreatureUnlocked (type)) {
				raw.color = Color.white;
			} else {
				raw.color = Color.black;
			}
			ponyButton.GetComponentInChildren<Button> ().onClick.AddListener (() => PonyIconPress(type));
			ponyButton.GetComponentInChildren<Button> ().targetGraphic = creatureManager.CreateMenuIcon (ponyRenderCam, raw, creature);
			ponyButton.GetComponent<RectTransform> ().localScale = new Vector3 (3, 3, 3);
			ponyButtons.Add (type, ponyButton);
		}
		ponyRenderCam.gameObject.SetActive (false);

		//Setup selection blocks
		for (int i = 3; i >= 0; i--) {
			// Fills slots 3 down to 0 with the first four sorted blocks; going downward makes slot
			// 0 the last one equipped, so selectedPos ends at 0. This needs at least four blocks
			// and four selection buttons, and a locked block here brings up the video offer
			// instead.
			SetSelectionButton (blockObjs [i], null, i);
		}

	}

	/// <summary>
	/// Unlocking also places the dragon at the player's position; locking only darkens the icon.
	/// </summary>
	public void SetPonyButton(Creature.CreatureType type, bool unlocked) {
		if (unlocked) {
			ponyButtons [type].GetComponentInChildren<RawImage> (true).color = Color.white;
			PlaceCreature (type);
		} else {
			ponyButtons [type].GetComponentInChildren<RawImage> ().color = Color.black;
		}
	}

	void Update() {
		timeSinceInterstital += Time.deltaTime;
		timeSinceRate += Time.deltaTime;
		timeSinceNews += Time.deltaTime;

		// The news mark appears only while the panel is closed; while it is open the timer keeps
		// growing, so the mark shows on the first frame after it closes.
		if (timeSinceNews >= timeBetweenNews && !InventoryPanel.activeSelf) {			
			timeSinceNews = 0;
			exclamationMark.SetActive (true);
		}

		if (CF2Input.GetButtonDown ("Inventory")) {
			ToggleInventory ();
		}

		// Escape closes an open inventory first; otherwise it asks to quit, unless a dialog is
		// already showing, so repeated presses don't open extra dialogs.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (InventoryPanel.activeSelf) {
				ToggleInventory ();
			}else{
				if (!AVMessageBox.IsShowingDialog ()) {
					AVMessageBox.Show ("Quit?", "Are you sure you want to quit the game?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) => {
						switch (response) {
						case AVMsgBoxResponse.YES:
							Application.Quit();
							break;
						}
					});
				}
			}
		}
	}

	public void ToggleInventory() {
		// Player interaction is set to the opposite of the panel's new state.
		InventoryPanel.SetActive (!InventoryPanel.activeSelf);
		playerInteraction.SetActive (!InventoryPanel.activeSelf);

		// Closing shows at most one prompt: the rating question wins when due, and a due
		// interstitial waits for a later close.
		if (!InventoryPanel.activeSelf) {
			// If the interval has passed but the stored flag is already set, the timer resets and
			// neither the question nor an interstitial is shown this time.
			if (!rated && (timeSinceRate >= timeBetweenRate)) {
				timeSinceRate = 0;
				if (!Serialization.GetRated ()) {
					AVMessageBox.Show ("Having Fun?", "Are you enjoying this game?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) => {
						switch (response) {
						case AVMsgBoxResponse.YES:
							AVMessageBox.Show ("Rate Me!", "Would you like to rate this app?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response2) => {
								switch (response2) {
								case AVMsgBoxResponse.YES:
									PluginInterface.NativeInstance.OpenStoreToRate ();
									break;
								}
							});
							break;
						}
						
					});
					// Marked rated as soon as the question is shown, whatever the answer, so the
					// game asks at most once.
					Serialization.SetRated ();
					rated = true;
				}
			} else if (timeSinceInterstital >= timeBetweenInterstital) {
				PluginInterface.AdmobInstance.ShowIntersitial ();
				timeSinceInterstital = 0;
			}
		}

		// If the news mark is visible, the news toggle is selected and submitted as a press would;
		// the mark is then cleared either way.
		if (exclamationMark.activeInHierarchy) {
			newsToggle.Select ();
			newsToggle.OnSubmit (null);
		}

		exclamationMark.SetActive (false);
	}

	/// <summary>
	/// Locked blocks bring up the Voxel video offer instead; unlocked ones go into slot pos and
	/// become the equipped block.
	/// </summary>
	public void SetSelectionButton(BlockObj blockObj, RawImage raw, int pos) {

		if (!blockObj.CheckIfUnlocked ()) {
			AVMessageBox.Show ("Free Blocks", "Would you like to watch a video for free block types?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) => {
				switch (response) {
				case AVMsgBoxResponse.YES:
					PluginInterface.UnityAdsInstance.ShowVideo ("Voxel");
					break;
				}
			});
		} else {
			selectionButtons [pos].SetBlock(blockObj);
			SelectBlockPress (pos);
		}



	}

	/// <summary>
	/// Runs after a Voxel video: blocks now within the watched count lose their badge and
	/// half-alpha tint, and the rest show the new remaining count.
	/// </summary>
	void UpdateBlockButtons() {
		int videosWatched = Serialization.GetVideosWatched ();
		for (int i = 0; i < blockObjs.Length; i++) {
			if (blockObjs [i].VideosToUnlock <= videosWatched) {
				blockButtons [blockObjs[i].Type].GetComponentInChildren<InventoryVideoIcon> ().Hide ();
				blockButtons [blockObjs[i].Type].GetComponentInChildren<RawImage> ().color = Color.white;
			} else {
				blockButtons [blockObjs[i].Type].GetComponentInChildren<InventoryVideoIcon> ().SetVideosLeft (blockObjs [i].VideosToUnlock - videosWatched);
			}
		}
	}

	/// <summary>
	/// Equips whatever block the slot holds and remembers the slot for the next inventory pick.
	/// </summary>
	public void SelectBlockPress(int pos) {
		PlayerController.PlayerCont.SetEquippedBlock (selectionButtons [pos].CurrentBlock);
		selectedPos = pos;
	}

	/// <summary>
	/// Unlocked dragons are summoned after a confirmation; locked ones lead to the egg video offer.
	/// </summary>
	public void PonyIconPress(Creature.CreatureType type) {
		if (Serialization.GetCreatureUnlocked (type)) {
			AVMessageBox.Show ("Summon Dragon", "Would you like to summon your dragon to your location?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) => {
				switch (response) {
				case AVMsgBoxResponse.YES:
					PlaceCreature (type);
					break;
				}
			});
		} else {
			WatchPonyEggVideo ();
		}
	}

	/// <summary>
	/// Uses the player's position at call time.
	/// </summary>
	void PlaceCreature(Creature.CreatureType type) {
		creatureManager.PlaceCreature (playerTransform.position, type);
	}

	public void WatchPonyEggVideo() {
		
		AVMessageBox.Show ("Hatch Dragon", "Would you like to watch a video for a free dragon?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) => {
			switch (response) {
			case AVMsgBoxResponse.YES:
				PluginInterface.UnityAdsInstance.ShowVideo ("Egg");
				break;
			}
		});
	}

	/// <summary>
	/// Swaps the game view for the egg menu; nothing here turns the hidden objects back on.
	/// </summary>
	public void ShowPonyEgg() {
		directionalLight.SetActive (false);
		eggMenu.SetActive (true);
		screenSpaceCanvas.SetActive (false);
		worldSpaceCanvas.SetActive (false);
		playerControls.SetActive (false);
	}

	/// <summary>
	/// Only the Egg and Voxel ids act here, and any other id is ignored. Each Voxel video adds one
	/// to the stored count, so a block needing 3 unlocks on the third.
	/// </summary>
	public void VideoWatched(string videoId) {
		if (videoId == "Egg") {
			ShowPonyEgg ();
		}else if (videoId == "Voxel") {
			AVMessageBox.Show ("Congratulations!", "You unlocked four new block types!", AVMsgBoxType.OK, (AVMsgBoxResponse response) => {});
			Serialization.SetVideosWatch (Serialization.GetVideosWatched ()+1);
			UpdateBlockButtons ();
		}
	}

	/// <summary>
	/// Shows the same notice whatever videoId is.
	/// </summary>
	public void NoVideosAvailable(string videoId) {
		AVMessageBox.Show ("Video Ads", "No Videos available, please try again later", AVMsgBoxType.OK, (AVMsgBoxResponse response) => {});
	}

	/// <summary>
	/// The banner wrappers are also called from the settings screen's Escape handling.
	/// </summary>
	public void ShowBanner() {
		PluginInterface.AdmobInstance.ShowBanner ();
	}

	public void HideBanner() {
		PluginInterface.AdmobInstance.HideBanner ();
	}
}
