/*
 * Defines a transparent, non-solid, non-colliding block that spawns one instance of the
 * Objects/Rainbow resource under the chunk when its top face is built. The instance is turned
 * about the vertical axis to match the player's facing at the moment the block was constructed.
 * The prefab is cached statically for all instances, and OnDestroy removes the spawned wrapper.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockRainbow : Block
{
    [NonSerialized]
    private GameObject rainbowObject;

    [NonSerialized]
    private static GameObject rainbowPrefab;

    /// <summary>
    /// This field is serialized with the block, so a reloaded rainbow keeps the yaw chosen when it
    /// was first placed.
    /// </summary>
    int yRot;

    public BlockRainbow() : base()
    {
        halfVoxSizeX = 0.5f;
        // AVFirstPersonController.Instance must exist whenever a rainbow is constructed. Example:
        // a yaw of 130 rounds to 90, giving yRot 0, and a yaw of 200 rounds to 180, giving 90.
        float eulerY = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
        eulerY = Mathf.Round(eulerY / 90) * 90; // Round to nearest 90 degrees
        yRot = (int)(eulerY - 90);

    }

    public override bool IsSolid(Direction direction)
    {
        return false;
    }

    public override bool IsTransparent()
    {
        return true;
    }

    public override bool ShouldCollide()
    {
        return false;
    }

    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 0;
                tile.y = 30;
                break;

            case Direction.down:
                tile.x = 1;
                tile.y = 30;
                break;

            case Direction.north:
                tile.x = 2;
                tile.y = 30;
                break;

            case Direction.east:
                tile.x = 3;
                tile.y = 30;
                break;

            case Direction.south:
                tile.x = 4;
                tile.y = 30;
                break;

            case Direction.west:
                tile.x = 5;
                tile.y = 30;
                break;
        }

        return tile;
    }

    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // The object is spawned only from the top-face path, and only once per block instance.
        if (rainbowObject == null)
        {
            if (rainbowPrefab == null)
            {
                rainbowPrefab = (GameObject)Resources.Load("Objects/Rainbow");
            }

            rainbowObject = new GameObject();

            GameObject newRainbow = MonoBehaviour.Instantiate(rainbowPrefab);
            newRainbow.transform.parent = rainbowObject.transform;
            newRainbow.transform.localPosition = Vector3.zero;

            newRainbow.transform.localRotation = Quaternion.Euler(new Vector3(0, yRot, 0));

            

            rainbowObject.transform.parent = chunk.transform;

            rainbowObject.transform.localPosition = new Vector3(x, y, z);
            rainbowObject.gameObject.name = "RAINBOW";
        }


        // The top face itself is still emitted by the base class once the object exists.
        return base.FaceDataUp(chunk, x, y, z, meshData);
    }

    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(rainbowObject);

        base.OnDestroy();
    }
}
