/*
 * Shows a green door model in a block cell that is itself non-solid, transparent and
 * non-colliding. The first top-face build creates a wrapper under the chunk. The wrapper holds a
 * copy of a prefab shared by all green doors, turned to the player's yaw at construction, snapped
 * to 90 degrees. Destroying the block removes the wrapper and the door with it.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockDoorGreen : Block
{
    [NonSerialized]
    GameObject doorObject;
    /// <summary>
    /// Loaded from Resources once and reused by every green door.
    /// </summary>
    [NonSerialized]
    static GameObject doorPrefab;
    /// <summary>
    /// Not marked NonSerialized, so the facing is stored with the block while the scene objects are
    /// not.
    /// </summary>
    int yRot;

    public BlockDoorGreen() : base()
    {
        halfVoxSizeX = 0.5f;

        // Needs the player controller to exist when the block is built. Example: yaw 100 gives
        // 100/90 ≈ 1.11, which rounds to 1, so 90, and yRot is 0; yaw 350 rounds to 360, giving
        // 270.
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
        // Created once per block; later rebuilds only add the base top face.
        if (doorObject == null)
        {
            if (doorPrefab == null)
                doorPrefab = (GameObject)Resources.Load("Objects/DoorGreen");

            doorObject = new GameObject();
            GameObject door = GameObject.Instantiate(doorPrefab, doorObject.transform);
            door.transform.localPosition = Vector3.zero;
            // Rotating the child turns the door about the wrapper origin, which is placed at (x, y
            // + halfVoxSizeY, z) in chunk space.
            door.transform.localRotation = Quaternion.Euler(new Vector3(0,yRot,0));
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
