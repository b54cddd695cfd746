using UnityEngine;

/// <summary>
/// Drives one creature: reports itself to the GameManager as a possible target every frame,
/// wanders on the ground unless chatting or mounted, and carries its rider while mounted.
/// </summary>
public class AVAIController : MonoBehaviour
{
    [HideInInspector]
    public Creature creature;
    [HideInInspector]
    public GameManager gameManager;

    /// <summary>
    /// The creature's own camera, shown on the chat screen.
    /// </summary>
    public GameObject RenderTextureCamera;

    [HideInInspector]
    public bool Chatting;

    [SerializeField]
    private float walkSpeed = 1.5f;
    [SerializeField]
    private float fallSpeed = 10f;
    /// <summary>
    /// How far below the rider's camera the creature is held while mounted.
    /// </summary>
    [SerializeField]
    private float riderHeight = 1.5f;

    private Transform rider;
    private float heading;
    private float timeToTurn;

    private static readonly string[] names = { "Ember", "Blaze", "Spike", "Cinder", "Scorch", "Flint", "Puff", "Sparky", "Smokey", "Ash" };

    public virtual bool Flying { get { return false; } }

    void Awake()
    {
        creature = new Creature();
        creature.CreatureName = names[Random.Range(0, names.Length)];
    }

    /// <summary>
    /// The creature's colliders are off while ridden, so they stop neither the rider nor its rays.
    /// </summary>
    public void MountUp(Transform riderCamera)
    {
        rider = riderCamera;
        SetCollidersEnabled(false);
    }

    public void Dismount()
    {
        rider = null;
        SetCollidersEnabled(true);
    }

    private void SetCollidersEnabled(bool enabled)
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
            col.enabled = enabled;
    }

    public void OnUpdate(float deltaTime)
    {
        gameManager.SetTargetPony(this);

        if (rider != null)
        {
            transform.position = rider.position + Vector3.down * riderHeight;
            transform.rotation = Quaternion.Euler(0f, rider.eulerAngles.y, 0f);
        }
    }

    /// <summary>
    /// Walks on a random heading, choosing a new one every few seconds or at a wall, steps up one
    /// block and falls to the ground below. Nothing moves until there is ground under it.
    /// </summary>
    public void OnFixedUpdate(float fixedDeltaTime)
    {
        if (Chatting || rider != null)
            return;

        timeToTurn -= fixedDeltaTime;
        if (timeToTurn <= 0f)
        {
            heading = Random.Range(0f, 360f);
            timeToTurn = Random.Range(2f, 6f);
        }
        transform.rotation = Quaternion.Euler(0f, heading, 0f);

        Vector3 pos = transform.position;
        RaycastHit hit;
        if (Cast(pos + Vector3.up * 1.5f, transform.forward, 1f, out hit))
            timeToTurn = 0f;
        else
            pos += transform.forward * walkSpeed * fixedDeltaTime;

        if (Cast(pos + Vector3.up * 1.1f, Vector3.down, 200f, out hit))
        {
            pos.y = hit.point.y > pos.y ? hit.point.y : Mathf.Max(hit.point.y, pos.y - fallSpeed * fixedDeltaTime);
            transform.position = pos;
        }
    }

    /// <summary>
    /// The nearest hit that is not a creature (this one included) or a trigger.
    /// </summary>
    private bool Cast(Vector3 origin, Vector3 direction, float distance, out RaycastHit hit)
    {
        hit = new RaycastHit();
        bool found = false;
        foreach (RaycastHit h in Physics.RaycastAll(origin, direction, distance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
        {
            if (h.transform.GetComponentInParent<AVAIController>() == null && (!found || h.distance < hit.distance))
            {
                hit = h;
                found = true;
            }
        }
        return found;
    }
}
