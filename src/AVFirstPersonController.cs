/*
 * Drives a first-person player through a CharacterController, with the main camera and arm
 * attached to it in Start. OnUpdate runs each frame and handles look, landing, jump presses,
 * auto-jump and water state. OnFixedUpdate turns the stored input and the mounted, fly, swim and
 * ladder modes into a velocity in moveDir and applies it with controller.Move. swim and
 * jumpRequest are written in the per-frame pass and read in the fixed pass, so both passes must
 * run for swimming and jumping to work.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof (CharacterController))]
public class AVFirstPersonController : MonoBehaviour
{
	[SerializeField] private float walkSpeed = 5.0f;
	[SerializeField] private float runSpeed = 15.0f;
	[SerializeField] private float jumpSpeed = 7.0f;
	[SerializeField] private float gravityMultiplier = 2f;

	[SerializeField] private float stickToGroundForce = 10f;
	[SerializeField] private float cameraOffset = 0.8f;
	[SerializeField] private Transform arm;
	public MouseLook mouseLook;

	[SerializeField] private LayerMask voxelLayers;
	[SerializeField] private LayerMask jumpLayers;
	[SerializeField] private LayerMask ladderLayers;
	[SerializeField] private Renderer[] hideForLocalPlayer;

	[SerializeField] private CameraFilterPack_Colors_Adjust_ColorRGB colorCorrection;
	[SerializeField] private CameraFilterPack_Light_Water waterEffect;
	void Start()
	{
		// Instance is set to whichever controller ran Start last.
		Instance = this;
		controller = GetComponent<CharacterController>();
		cam = Camera.main;
		// The camera becomes a child cameraOffset above the pivot with no rotation. The arm is
		// parented to the camera so it turns with the view, and mouseLook needs both transforms.
		cam.transform.SetParent(transform);
		cam.transform.localPosition = Vector3.up * cameraOffset;
		cam.transform.localRotation = Quaternion.identity;
		arm.SetParent(cam.transform);
		mouseLook.Init (transform, cam.transform);
	}

    [SerializeField] CameraFilterPack_AAA_WaterDrop waterDrop;
    bool wasInWater = false;
    Coroutine waterDropFade;
	// Update is called once per frame
	public void OnUpdate (float deltaTime)
	{
		// Renderers are disabled again on every call, so anything that turns them back on is
		// undone the next frame.
		foreach(var renderer in hideForLocalPlayer)
			renderer.enabled = false;

		// The change from not grounded to grounded ends the jump and plays the landing sound once.
		if(!previouslyGrounded && controller.isGrounded) {
			jumping = false;
			GameAudioController.PlayLand();
		}
		previouslyGrounded = controller.isGrounded;
			
		if(DetectFocus.focused)
			mouseLook.LookRotation (transform, cam.transform);
		
		// A press is stored in jumpRequest until a fixed step uses it. No new press is read while
		// one is waiting or a jump is under way.
		if(!UIUtils.AnyInputActive () && !jumpRequest && !jumping) 
			jumpRequest = ControlFreak2.CF2Input.GetButtonDown("Jump");

		AutoJumpCheck();
		WaterCheck();
	}

	private void AutoJumpCheck() {
		// Grounded, or swimming within 1 of the surface, and pushing forward: a jump is requested
		// if something on jumpLayers is within 0.7 ahead at 0.2 below the pivot and nothing is
		// ahead at 1.2 above it. So a low step triggers a hop but a taller wall does not.
		if(controller.isGrounded || (swim && transform.position.y > TerrainGen.waterHeight - 1f)) {
			if(ControlFreak2.CF2Input.GetAxis("Vertical") > 0f && Physics.Raycast(transform.position + Vector3.down * 0.2f, transform.forward, 0.7f, jumpLayers, QueryTriggerInteraction.Ignore) && !Physics.Raycast(transform.position + Vector3.up * 1.2f, transform.forward, 0.7f, jumpLayers, QueryTriggerInteraction.Ignore))
				jumpRequest = true;
		}
	}

	private void WaterCheck() {
		if(transform.position.y < TerrainGen.waterHeight) {
			// Anywhere below waterHeight the player swims. The filters and the enter sound start
			// only deeper than 0.5 under it, and wasInWater limits the sound to once per dive.
			if(transform.position.y < TerrainGen.waterHeight - 0.5f) {
                colorCorrection.enabled = true;
                waterEffect.enabled = true;
                waterDrop.enabled = false;
				if(!wasInWater)
					GameAudioController.PlayWaterEnter();
				wasInWater = true;
			}
            swim = true;
        } else {
            colorCorrection.enabled = false;
            waterEffect.enabled = false;
			if(transform.position.y >= TerrainGen.waterHeight)
				swim = false;
			// On leaving water the drop effect restarts at distortion 4, and any earlier fade is
			// stopped so two fades never run together.
			if(wasInWater) {
				GameAudioController.PlayWaterExit();
                wasInWater = false;
                waterDrop.enabled = true;
                waterDrop.Distortion = 4;
                if(waterDropFade != null)
                    StopCoroutine(waterDropFade);
                waterDropFade = StartCoroutine(StopWaterDrops());
            }
		}
	}

    IEnumerator StopWaterDrops() {
		while(waterDrop.Distortion < 60) {
	        // Distortion rises 30 per second, so going from 4 to 60 takes about 56 / 30 ≈ 1.9 s;
	        // then the effect is turned off.
	        waterDrop.Distortion += 0.5f * Time.deltaTime * 60f;
            yield return new WaitForEndOfFrame();
		}
        waterDrop.enabled = false;
    }

	/// <summary>
	/// True when no voxelLayers collider lies anywhere straight below a point 0.5 above the pivot.
	/// </summary>
	private bool NothingBelow() {
		return !Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, float.PositiveInfinity, voxelLayers, QueryTriggerInteraction.Ignore);
	}

	private bool OnLadder() {
		return Physics.Raycast (transform.position, transform.forward, 0.5f, ladderLayers, QueryTriggerInteraction.Ignore);
    }

	private Vector3 moveRequest;
	private float moveRequestSpeed;

	public static AVFirstPersonController Instance;
	[HideInInspector]
	public CharacterController controller;
	[HideInInspector]
	public Camera cam;

	public void OnFixedUpdate(float fixedDelta)
	{
		var onLadder = false;
		if(DetectFocus.focused && !UIUtils.AnyInputActive()) {

			// Mounted uses runSpeed, otherwise walkSpeed (15 against 5 by default).
			var speed = mounted ? runSpeed : walkSpeed;

			// Read input
			float horizontal = ControlFreak2.CF2Input.GetAxis("Horizontal");
			float vertical = ControlFreak2.CF2Input.GetAxis("Vertical");

			// Always move along the camera forward as it is the direction that it being aimed at
			var dir = new Vector3(horizontal, vertical, 0f);
			// Only inputs longer than 1 are shortened: (1, 1) becomes about (0.71, 0.71), while
			// (0.5, 0) is kept.
			if (dir.sqrMagnitude > 1)
				dir.Normalize();

			if(fly || swim) {
				// Flying or swimming follows the camera's pitch, so looking up while pushing
				// forward rises.
				dir = cam.transform.forward * dir.y + transform.right * dir.x;
			} else {
				onLadder = OnLadder();
				if(onLadder) {
					// On a ladder, forward input climbs straight up. The exception is standing on
					// the ground without full forward input, where it walks normally.
					if(controller.isGrounded && dir.y < 1)
						dir = transform.forward * dir.y + transform.right * dir.x;
					else
						dir = Vector3.up * dir.y + transform.right * dir.x;
				} else {
					dir = transform.forward * dir.y + transform.right * dir.x;
				}
			}
			
			if(dir != moveRequest || speed != moveRequestSpeed) {
				moveRequest = dir;
				moveRequestSpeed = speed;
			}
		} else if(moveRequestSpeed != 0) {
			moveRequest = Vector3.zero;
			moveRequestSpeed = 0;
		}

		if(!fly && !onLadder && !swim) {
			RaycastHit hitInfo;
			// Input is projected onto the ground normal so slopes are walked along, not into, keeping
			// its length. With no hit, the normal is zero and the projection keeps the input direction.
			Physics.SphereCast(transform.position, controller.radius, Vector3.down, out hitInfo, controller.height/2f, -1, QueryTriggerInteraction.Ignore);
			moveRequest = Vector3.ProjectOnPlane(moveRequest, hitInfo.normal).normalized * moveRequest.magnitude;
		}

		// moveDir is a velocity in units per second. Its horizontal parts are rebuilt each step,
		// while y carries over.
		moveDir.x = moveRequest.x * moveRequestSpeed;
		moveDir.z = moveRequest.z * moveRequestSpeed;

		// PlayWalk does nothing while a step sound is under way, so calling it every fixed step
		// does not restart it.
		if(moveDir.x != 0 || moveDir.z != 0) {
			if(controller.isGrounded) {
				GameAudioController.PlayWalk();
			} else {
				GameAudioController.StopWalk();
			}
		} else {
			GameAudioController.StopWalk();
		}

		if(!onLadder) {
			if(!fly && !swim) {
				if(controller.isGrounded) {
					// A steady downward speed keeps the controller pressed into the ground, so
					// isGrounded holds when walking down slopes.
					moveDir.y = -stickToGroundForce;

					if(jumpRequest){
						moveDir.y = jumpSpeed;
						jumpRequest = false;
						jumping = true;
					}
				} else {
					// Airborne vertical speed builds up. With gravity (0, -9.81, 0) and the
					// multiplier of 2, a 0.02 s step lowers moveDir.y by about 0.39.
					moveDir += Physics.gravity * gravityMultiplier * fixedDelta;
				}
			} else {
				moveDir.y = moveRequest.y * moveRequestSpeed;

				if(swim) {
					// A swim jump is allowed only within 1 of the water surface.
					if(transform.position.y > TerrainGen.waterHeight - 1f && jumpRequest) {
						moveDir.y = jumpSpeed;
						jumpRequest = false;
						jumping = true;
					}
				}

				// Holding Jump adds 3 upward on top of the look-based vertical speed. Because y is
				// reset each step, this does not build up.
				if(ControlFreak2.CF2Input.GetButton("Jump"))
					moveDir += Vector3.up * 3f;
			}
		} else {
			moveDir.y = moveRequest.y * moveRequestSpeed;
		}

		// With no voxel anywhere below, vertical motion is cancelled, so the player neither falls
		// nor climbs.
		if(NothingBelow())
			moveDir.y = 0;

		collisionFlags = controller.Move(moveDir * Time.fixedDeltaTime);

		// Dropping below y = 0 puts the player at height 50, moved 3 along z.
		if(transform.position.y < 0) {
			transform.position = new Vector3(transform.position.x, 50, transform.position.z + 3f);
		}
	}

	/// <summary>
	/// These flags choose the movement mode in OnFixedUpdate, and WaterCheck also sets swim.
	/// </summary>
	public bool mounted;
	public bool fly;
	public bool swim;

	private CollisionFlags collisionFlags;
	private bool jumping;
	private bool previouslyGrounded;
	private bool jumpRequest;
	/// <summary>
	/// Kept between fixed steps, so airborne vertical speed builds up over time.
	/// </summary>
	private	Vector3 moveDir = Vector3.zero;

	private void OnControllerColliderHit(ControllerColliderHit hit) {
		Rigidbody body = hit.collider.attachedRigidbody;
		// Pushes a non-kinematic rigidbody with an impulse of a tenth of the controller's
		// velocity, applied at the contact point.
		if (body != null && !body.isKinematic)
			body.AddForceAtPosition(controller.velocity * 0.1f, hit.point, ForceMode.Impulse);
	}
}
