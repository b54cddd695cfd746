/*
 * Turns button presses into world edits and player actions: digging, placing the equipped block,
 * igniting flammable blocks while Fire is held, dismounting and flying. Every block edit aims with
 * a ray from the screen centre that skips the player's own collider.
 */
using UnityEngine;
using System.Linq;

public class AVInputController : MonoBehaviour {
	Vector2 rot;
	public LayerMask raycastMask;

	[HideInInspector]
	public PlayerController playerController;
	[HideInInspector]
	public Camera mainCam;

	[SerializeField] private GameObject dismountButton;
	[SerializeField] private GameObject fireButton;

	private float fireTime;
	private const float timeBeforeFireCheck = 0.5f;

	/// <summary>
	/// Sort key for RaycastAll hits, which are returned in no set order.
	/// </summary>
	private static System.Func<RaycastHit, float> byDistance = (RaycastHit hit) => { return hit.distance; };

	public void OnUpdate(float deltaTime) {
		if(ControlFreak2.CF2Input.GetButtonDown("Dig")) {
			playerController.Dig();
			RaycastHit hitInfo;

			if(RaycastForwardWithoutSelf(3f, out hitInfo)){
				GameAudioController.PlayRemove();
                // Digging a block at exactly water height leaves water instead of air.
                int yVal = Terrain.GetBlockPos(hitInfo).y;
                if (yVal == TerrainGen.waterHeight)
                {
                    Debug.Log($"HIT {hitInfo.transform}");
                    Terrain.SetBlockFromUser(hitInfo, new BlockWater());
                }
                else
                    Terrain.SetBlockFromUser(hitInfo, new BlockAir());
            }
		}

		RaycastHit placeInfo;

		if(ControlFreak2.CF2Input.GetButtonDown("Place") && RaycastForwardWithoutSelf(4f, out placeInfo, true)){
			GameAudioController.PlayPlace();

			// Placing on a pony changes nothing, although the place sound has already played.
			AVPonyController controller = placeInfo.transform.GetComponent<AVPonyController>();


			if(controller == null){
				WorldPos pos = Terrain.GetBlockPos(placeInfo, true);

				Vector3 blockPos = new Vector3( pos.x, pos.y, pos.z );

				// The block is placed only if its position is more than 0.8 from the player, so it
				// never lands inside them.
				if((Vector3.Distance(playerController.firstPersonController.transform.position, blockPos) > 0.8f)) {
					Terrain.SetBlockFromUser(placeInfo, playerController.GetEquippedBlock(), true);
                }
			}
		}

        if(ControlFreak2.CF2Input.GetButton("Fire")) {
			fireTime += deltaTime;
			// While Fire is held, a check runs once per 0.5 s of accumulated time. Releasing the
			// button resets the timer, so a shorter tap never ignites anything.
			if(fireTime >= timeBeforeFireCheck) {
				fireTime = 0f;
				RaycastHit fireInfo;

				if(RaycastForwardWithoutSelf(17f, out fireInfo, true)){
                    var block = Terrain.GetBlock(fireInfo);
					if(block != null && block.IsFlammable())
						Terrain.SetBlockFromUser(fireInfo, new BlockFire(Terrain.GetBlock(fireInfo)));
				}
			}
		} else {
            fireTime = 0;
        }

		if(ControlFreak2.CF2Input.GetButtonDown("Dismount")) {
			playerController.Dismount();
			dismountButton.SetActive(false);
            fireButton.SetActive(false);
        }

		// Flying lasts only while Fly is held.
		if(ControlFreak2.CF2Input.GetButtonDown("Fly"))
			playerController.ToggleFlying(true);
		if(ControlFreak2.CF2Input.GetButtonUp("Fly"))
			playerController.ToggleFlying(false);
	}

	bool RaycastForwardWithoutSelf(float maxDist, out RaycastHit result, bool place = false) {
		var screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
		var ray = Camera.main.ScreenPointToRay(screenCenter);
		// The count before filtering shows whether the player's own collider was on the ray.
		var hit = Physics.RaycastAll(ray.origin, ray.direction, maxDist, raycastMask).ToList();
		var allCount = hit.Count;

		hit = hit.Where(_hit => _hit.transform != playerController.firstPersonController.transform).ToList();
		hit = hit.OrderBy(byDistance).ToList();

        if(hit.Count > 0)
        {
			result = hit.First();

			// When placing while grounded, a ray that passed through the player fails, though
			// result still holds the nearest other hit.
			if(hit.Count < allCount && place && playerController.firstPersonController.controller.isGrounded) {
				return false;
			}

			return true;
        }
        else { 
            result = new RaycastHit();
            return false;
        }
	}
}
