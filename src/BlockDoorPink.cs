/*
 * Shows a pink door model in a block cell that reports itself non-solid, transparent and
 * non-colliding. On the first top-face build, a wrapper is made under the chunk holding a copy of
 * a shared pink prefab. The copy is turned to the player's yaw at the moment the block was
 * constructed, snapped to a multiple of 90 degrees. Destroying the block destroys the wrapper and
 * the door inside it.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockDoorPink : Block
{
    [NonSerialized]
    GameObject doorObject;
    /// <summary>
    /// One prefab reference for all pink doors, loaded on first need.
    /// </summary>
    [NonSerialized]
    static GameObject doorPrefab;
    /// <summary>
    /// Kept with the block because it is not NonSerialized, unlike the two object references.
    /// </summary>
    int yRot;

    public BlockDoorPink() : base()
    {
        halfVoxSizeX = 0.5f;

        // The player controller must exist here. Example: yaw 190 gives about 2.11, rounded to 2,
        // so 180, and yRot is 90.
        float y = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
        y = Mathf.Round(y / 90) * 90;
        yRot = (int)(y - 90);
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
        Tile ret = new Tile();

        switch (direction)
        {
            case Direction.up:
                ret.x = 0;
                ret.y = 30;
                break;
            case Direction.down:
                ret.x = 1;
                ret.y = 30;
                break;
            case Direction.north:
                ret.x = 2;
                ret.y = 30;
                break;
            case Direction.east:
                ret.x = 3;
                ret.y = 30;
                break;
            case Direction.south:
                ret.x = 4;
                ret.y = 30;
                break;
            case Direction.west:
                ret.x = 5;
                ret.y = 30;
                break;
        }

        return ret;
    }

    public override MeshData FaceDataUp(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // Only the first build spawns the model; rebuilds after that just add the base top face.
        if (doorObject == null)
        {
            if (doorPrefab == null)
                doorPrefab = (GameObject)Resources.Load("Objects/DoorPink");

            doorObject = new GameObject();
            GameObject door = GameObject.Instantiate(doorPrefab, doorObject.transform);
            door.transform.localPosition = Vector3.zero;
            // The child carries the rotation, so the door pivots on the wrapper origin at (x, y +
            // halfVoxSizeY, z).
            door.transform.localRotation = Quaternion.Euler(new Vector3(0, yRot, 0));
            doorObject.transform.parent = chunk.transform;
            doorObject.transform.localPosition = new Vector3(x, y + halfVoxSizeY, z);
            doorObject.gameObject.name = "DOOR";
        }

        return base.FaceDataUp(chunk, x, y, z, meshData);
    }
    public override void OnDestroy()
    {
        GameObject.Destroy(doorObject);
        base.OnDestroy();
    }
}
