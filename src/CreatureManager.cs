/*
 * Creates, tracks, saves and updates the world's creatures. CreateCreature maps a creature type to
 * its prefab. SpawnCreature wraps CreateCreature, gives the new AI controller the passed creature
 * data and records it in ActiveAIControllers, which the other members read. Start loads saved
 * creatures through Serialization, SaveCreatures writes their current positions back, and OnUpdate
 * and OnFixedUpdate pass each tick to every tracked controller. CreateMenuIcon reuses
 * CreateCreature to draw a creature into a texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreatureManager : MonoBehaviour
{
    [SerializeField]
    private GameObject SpyroDragon;    
    [SerializeField]
    private GameObject AquaDragon;
    [SerializeField]
    private GameObject BananaDragon;
    [SerializeField]
    private GameObject BlueDragon;
    [SerializeField]
    private GameObject BlueOrangeDragon;
    [SerializeField]
    private GameObject DarkPurpleDragon;
    [SerializeField]
    private GameObject DarkRedDragon;
    [SerializeField]
    private GameObject GreenDragon;
    [SerializeField]
    private GameObject LightBlueDragon;
    [SerializeField]
    private GameObject LightPinkDragon;
    [SerializeField]
    private GameObject LimeDragon;
    [SerializeField]
    private GameObject OrangeDragon;
    [SerializeField]
    private GameObject PeachDragon;
    [SerializeField]
    private GameObject PinkDragon;
    [SerializeField]
    private GameObject PurpleDragon;
    [SerializeField]
    private GameObject RainbowDragon;
    [SerializeField]
    private GameObject RedDragon;
    [SerializeField]
    private GameObject RedBlackDragon;
    [SerializeField]
    private GameObject VioletDragon;
    [SerializeField]
    private GameObject WhiteDragon;
    [SerializeField]
    private GameObject YellowDragon;

    [SerializeField]
    private World world;

    /// <summary>
    /// Holds one entry per spawned creature, in spawn order; PlaceCreature searches it by type and
    /// SaveCreatures serializes it in this order.
    /// </summary>
    public List<AVAIController> ActiveAIControllers = new List<AVAIController>();

    [SerializeField]
    private GameManager gameManager;

    private RenderTexture rt;

    public void SpawnCreature(Vector3 position, Creature creature)
    {       
        var go = CreateCreature(position, creature);
        if (go == null)
            return;

        var ai = go.GetComponent<AVAIController>();
        ai.gameManager = gameManager;
        // The prefab's own name is copied into the passed creature before the swap, so a spawned
        // creature always takes its name from the prefab, even when it is loaded from a save.
        creature.CreatureName = ai.creature.CreatureName;
        // The controller now refers to the passed creature object, so later changes through
        // ai.creature, such as worldPos in SaveCreatures, also change that object.
        ai.creature = creature;

        ActiveAIControllers.Add(ai);
    }

    /// <summary>
    /// Returns null for a type with no case below (Earth has no prefab); SpawnCreature and
    /// CreateMenuIcon then do nothing.
    /// </summary>
    public GameObject CreateCreature(Vector3 position, Creature creature)
    {       
     
        // Stays null when no case matches; each case clones its prefab at the given position with
        // no rotation.
        GameObject creatureObject = null;

        switch (creature.Type)
        {
            case Creature.CreatureType.SpyroDragon:
                creatureObject = Instantiate(SpyroDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.AquaDragon:
                creatureObject = Instantiate(AquaDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.BananaDragon:
                creatureObject = Instantiate(BananaDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.BlueDragon:
                creatureObject = Instantiate(BlueDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.BlueOrangeDragon:
                creatureObject = Instantiate(BlueOrangeDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.DarkPurpleDragon:
                creatureObject = Instantiate(DarkPurpleDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.DarkRedDragon:
                creatureObject = Instantiate(DarkRedDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.GreenDragon:
                creatureObject = Instantiate(GreenDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.LightBlueDragon:
                creatureObject = Instantiate(LightBlueDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.LightPinkDragon:
                creatureObject = Instantiate(LightPinkDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.LimeDragon:
                creatureObject = Instantiate(LimeDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.OrangeDragon:
                creatureObject = Instantiate(OrangeDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.PeachDragon:
                creatureObject = Instantiate(PeachDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.PinkDragon:
                creatureObject = Instantiate(PinkDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.PurpleDragon:
                creatureObject = Instantiate(PurpleDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.RainbowDragon:
                creatureObject = Instantiate(RainbowDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.RedDragon:
                creatureObject = Instantiate(RedDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.RedBlackDragon:
                creatureObject = Instantiate(RedBlackDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.VioletDragon:
                creatureObject = Instantiate(VioletDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.WhiteDragon:
                creatureObject = Instantiate(WhiteDragon, position, Quaternion.identity);
                break;
            case Creature.CreatureType.YellowDragon:
                creatureObject = Instantiate(YellowDragon, position, Quaternion.identity);
                break;
        }

        return creatureObject;
    }

    public RawImage CreateMenuIcon(Camera renderCam, RawImage rawImage, Creature creature)
    {        
        var go = CreateCreature(Vector3.zero, creature);
        if (go == null)
            return rawImage;

        // A new 256×256 texture with a 16-bit depth buffer is made on every call and replaces rt;
        // the RawImage keeps its own reference to the texture.
        rt = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
        rt.Create();        
        renderCam.targetTexture = rt;
        
        // The clone is moved 2000 units up and turned 150 degrees about the vertical axis before
        // the single Render call captures it.
        go.transform.position = Vector3.up * 2000;
        go.transform.rotation = Quaternion.Euler(new Vector3(0, 150, 0));

        renderCam.Render();

        // DestroyImmediate removes the clone at once; a deferred Destroy would leave it in the
        // world until the end of the frame.
        DestroyImmediate(go);        

        rawImage.texture = rt; 

        return rawImage;
    }

    private void Start()
    {
        LoadCreatures();
    }

    private void LoadCreatures()
    {
        List<Creature> creatures = Serialization.LoadCreatures(world);
        if (creatures != null)
        {
            for (int i = 0; i < creatures.Count; i++)
            {
                // Each creature is placed half a unit above its stored integer position; a null
                // list spawns nothing.
                SpawnCreature(new Vector3(creatures[i].worldPos.x, creatures[i].worldPos.y + 0.5f, creatures[i].worldPos.z), creatures[i]);
            }
        }
    }

    /// <summary>
    /// Moves every tracked creature of the given type, not just the first, each with its own random
    /// offset; it spawns a new one with default data only when none exists.
    /// </summary>
    public void PlaceCreature(Vector3 pos, Creature.CreatureType type)
    {
        bool found = false;
        for (int i = 0; i < ActiveAIControllers.Count; i++)
        {
            if (ActiveAIControllers[i].creature.Type == type)
            {
                found = true;
                // The offset is 10 units up plus two rolls of Random.Range(-5, 5) on ints, each
                // from -5 to 4. A forward roll of 3 adds 3 to z, and a left roll of -2 adds 2 to
                // x, because left is negative x.
                ActiveAIControllers[i].gameObject.transform.position = pos + Vector3.up * 10 + Vector3.forward * UnityEngine.Random.Range(-5, 5) + Vector3.left * UnityEngine.Random.Range(-5, 5);
            }
        }

        if (!found)
        {
            Creature creature = new Creature();
            creature.Type = type;
            SpawnCreature(pos + Vector3.up * 10 + Vector3.forward * UnityEngine.Random.Range(-5, 5) + Vector3.left * UnityEngine.Random.Range(-5, 5), creature);
        }
    }
	
	public void SaveCreatures()
    {
        List<Creature> creatures = new List<Creature>();

        for (int i = 0; i < ActiveAIControllers.Count; i++)
        {
            // Casting to int truncates toward zero, so an x of 3.9 is saved as 3 and -2.7 as -2;
            // loading then adds 0.5 to the saved y.
            ActiveAIControllers[i].creature.worldPos = new WorldPos((int)ActiveAIControllers[i].transform.position.x, (int)ActiveAIControllers[i].transform.position.y, (int)ActiveAIControllers[i].transform.position.z);
            creatures.Add(ActiveAIControllers[i].creature);
        }

        Serialization.SaveCreatures(creatures, world);
    }

    public void OnUpdate(float deltaTime)
    {
        // ActiveAIControllers must not change while this loop runs; adding to a List during
        // foreach throws an InvalidOperationException.
        foreach (AVAIController creature in ActiveAIControllers)
        {
            creature.OnUpdate(deltaTime);
        }        
    }

    public void OnFixedUpdate(float fixedDeltaTime)
    {
        foreach (AVAIController creature in ActiveAIControllers)
        {
            creature.OnFixedUpdate(fixedDeltaTime);
        }
    }
}
