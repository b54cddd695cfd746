/*
 * Runs the egg-hatching screen. Start lists every creature type not yet unlocked. Each
 * SpawnCreature call made while no hatch is running draws a random type from that list, clones its
 * prefab inside the egg holder, unlocks the type and enables its inventory button. OnUpdate grows
 * the clone up to scale 4; Hide then waits two seconds, destroys it and restores the main view.
 * canSpawn blocks a second hatch during growth, and startedHide stops Hide from starting twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EggContoller : MonoBehaviour
{
    [SerializeField]
    private GameObject eggShadow;
    [SerializeField]
    private Animator eggAnimator;
    [SerializeField]
    private CreatureManager creatureManager;
    [SerializeField]
    private GameObject eggHolder;

    private GameObject ponyObject;

    private float ponyGrowthPerSecond = 1.5f;

    private bool startedHide;

    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private GameObject directionalLight;
    [SerializeField]
    private GameObject worldSpaceCanvas;
    [SerializeField]
    private GameObject screenSpaceCanvas;
    [SerializeField]
    private GameObject eggCanvas;
    [SerializeField]
    private GameObject playerControls;
    [SerializeField]
    private InventoryController inventoryController;

    /// <summary>
    /// Types still to hatch; each hatched type is removed, so no type comes up twice while this
    /// list lives.
    /// </summary>
    private List<Creature.CreatureType> availablePonyTypes;

    private bool canSpawn = true;

    [SerializeField]
    private GameObject hatchPonyButton;
    [SerializeField]
    private RectTransform ponyTitle;

    // Use this for initialization
    void Start()
    {        
        availablePonyTypes = new List<Creature.CreatureType>();

        foreach (Creature.CreatureType type in Enum.GetValues(typeof(Creature.CreatureType)))
        {
            if(!Serialization.GetCreatureUnlocked(type))
            {
                availablePonyTypes.Add(type);
            }
        }

        if (availablePonyTypes.Count <= 0)
        {
            NoPonies();
        }
    }

    public void SetActive(bool active)
    {
        if(!active)
        {
            eggAnimator.SetInteger("State", 1);
        }        
        else
        {
            eggAnimator.SetInteger("State", 2);
        }
        eggShadow.SetActive(active);
    }

    private void ReturnToMenu()
    {
        directionalLight.SetActive(true);
        worldSpaceCanvas.SetActive(true);
        screenSpaceCanvas.SetActive(true);
        eggCanvas.SetActive(false);

        playerControls.SetActive(true);
    }

    private void NoPonies()
    {
        hatchPonyButton.SetActive(false);
        // Assigning a Vector3 to the Vector2 anchoredPosition keeps only x and y, so x becomes 0
        // and y stays the same.
        ponyTitle.anchoredPosition = new Vector3(0, ponyTitle.anchoredPosition.y);
    }

    public void SpawnCreature()
    {
        if(canSpawn && availablePonyTypes.Count > 0)
        {
            GameAudioController.PlayHatchEgg();

            Creature creature = new Creature();
            // Random.Range(0, Count) on ints never returns Count, so every remaining type can be
            // picked and no index goes out of range.
            creature.Type = availablePonyTypes[UnityEngine.Random.Range(0, availablePonyTypes.Count)];
            availablePonyTypes.Remove(creature.Type);

            Debug.Log("CREATURE " + creature.Type);

            ponyObject = creatureManager.CreateCreature(Vector3.zero, creature);
            ponyObject.transform.parent = eggHolder.transform;
            ponyObject.transform.localPosition = new Vector3(0, 0.5f, -1.42f);
            ponyObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 222, 0));
            // Random.Range(1, 4) gives 1 to 3, so DragoInt is set to -1, -2 or -3.
            ponyObject.GetComponentInChildren<Animator>().SetInteger("DragoInt", UnityEngine.Random.Range(1, 4) * -1);

            canSpawn = false;

            // The title uses the name carried by the new clone's controller.
            title.text = ponyObject.GetComponentInChildren<AVAIController>().creature.CreatureName + "!";

            Serialization.SetCreatureUnlocked(creature.Type, true);
            inventoryController.SetPonyButton(creature.Type, true);

            if (availablePonyTypes.Count <= 0)
            {
                NoPonies();
            }
        }
        else
        {
            // A tap after the last type has hatched, with no hide in progress, only returns to the
            // main view; a tap while a hatch is growing does nothing.
            if(availablePonyTypes.Count <= 0 && !startedHide)
            {
                StartCoroutine(Hide());
            }
        }
    }    

    public void OnUpdate(float deltaTime)
    {
        if (ponyObject != null)
        {
            //Scale up the pony mesh so they "hatch"
            if (ponyObject.transform.localScale.x < 4)
            {
                // Grows by 1.5 per second on every axis: starting at scale 1, reaching 4 takes 2
                // seconds, and the frame that overshoots is then snapped to exactly 4.
                ponyObject.transform.localScale = ponyObject.transform.localScale + Vector3.one * deltaTime * ponyGrowthPerSecond;
            }
            else
            {
                ponyObject.transform.localScale = new Vector3(4, 4, 4);                

                if(!startedHide)
                {
                    StartCoroutine(Hide());
                }
            }
        }
    }

    IEnumerator Hide()
    {
        // Set before the wait so that OnUpdate and further taps, which check it, cannot start a
        // second Hide during the two seconds.
        startedHide = true;

        //Destroy the pony mesh & return to the main view
        yield return new WaitForSeconds(2f);
        Reset();
        SetActive(true);
        ReturnToMenu();
    }

    private void Reset()
    {
        startedHide = false;
        canSpawn = true;
        Destroy(ponyObject);
        ponyObject = null;
        title.text = "TAP TO HATCH!";
    }
}
