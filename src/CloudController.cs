/*
 * Keeps a ring of cloud objects around the player. Start scatters the first batch. Each frame
 * every cloud drifts along its local x axis, and at most one cloud more than 150 units from the
 * player horizontally is destroyed and replaced ahead of the player. A small chance on each
 * ordinary replacement starts a storm, and the next replacements then use rain cloud prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudController : MonoBehaviour {

    [SerializeField]
    private GameObject[] CloudPrefabs;

    [SerializeField]
    private GameObject[] RainCloudPrefabs;

    [SerializeField]
    private Transform playerTran;

    private List<GameObject> Clouds = new List<GameObject>();
    /// <summary>
    /// Number of clouds made in Start. Each removal is followed by exactly one spawn, so the list
    /// keeps this size.
    /// </summary>
    private int minClouds = 20;

    private float rainChance = 5f;

    private int rainCloudsInStorm = 10;
    /// <summary>
    /// Starts equal to rainCloudsInStorm, so no storm runs until the chance roll resets it to 0.
    /// After that, the next 10 replacements are rain clouds.
    /// </summary>
    private int rainCloudCount = 10;

	// Use this for initialization
	void Start () {

		for(int i = 0; i < minClouds; i++)
        {
            GameObject cl = Instantiate(CloudPrefabs[Random.Range(0, CloudPrefabs.Length)]);
            // Integer Random.Range excludes its maximum, so offsets are -140 to 139 around the
            // player and heights are 30 to 59.
            cl.transform.position = new Vector3(Random.Range(-140, 140) + playerTran.position.x, Random.Range(30, 60), Random.Range(-140, 140) + playerTran.position.z);
            Clouds.Add(cl);

        }
	}
	
	// Update is called once per frame
	void Update () {
        foreach (GameObject c in Clouds)
        {
            c.transform.Translate(new Vector3(1f * Time.deltaTime, 0f, 0f));  
            // The player position is lifted to the cloud's own height, so the distance test is
            // horizontal only.
            Vector3 clVec = new Vector3(playerTran.position.x, c.transform.position.y, playerTran.position.z);
            if (Vector3.Distance(clVec, c.transform.position) > 150f)
            {

                
                Clouds.Remove(c);
                Destroy(c);

                if(rainCloudCount < rainCloudsInStorm)
                {
                    rainCloudCount++;
                    GameObject cl = Instantiate(RainCloudPrefabs[Random.Range(0, RainCloudPrefabs.Length)]);
                    // New clouds appear 80 to 119 units along the player's forward direction and
                    // up to 100 to either side.
                    cl.transform.position = playerTran.forward * Random.Range(80, 120) + playerTran.right * Random.Range(-100, 100) + new Vector3(playerTran.position.x, Random.Range(30, 60), playerTran.position.z);
                    Clouds.Add(cl);
                    // The list was just changed, so the foreach must stop here. This also limits
                    // recycling to one cloud per frame.
                    break;
                }

                GameObject cloud = Instantiate(CloudPrefabs[Random.Range(0, CloudPrefabs.Length)]);
                cloud.transform.position = playerTran.forward * Random.Range(80, 120) + playerTran.right * Random.Range(-100, 100) + new Vector3(playerTran.position.x, Random.Range(30, 60), playerTran.position.z);
                Clouds.Add(cloud);

                // Random.Range(0, 100) gives 0 to 99. With rainChance 5 the values 0 to 4 pass, so
                // a storm starts on 5% of normal replacements.
                if (Random.Range(0, 100) < rainChance)
                {
                    rainCloudCount = 0;
                }


                
                break;
            }
        }
	}
}
