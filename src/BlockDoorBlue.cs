/*
 * A blue door block that is transparent, non-solid and skipped for collision, and is drawn as a
 * prefab placed in the chunk rather than as chunk faces. Construction captures a rotation from the
 * player's facing. The first FaceDataUp call creates a container under the chunk with the rotated
 * prefab inside and then defers to the base face code. OnDestroy destroys that container.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockDoorBlue : Block
{
    [NonSerialized]
    GameObject doorObject;
    [NonSerialized]
    static GameObject doorPrefab;

    int yRot = 0;

    public BlockDoorBlue()
    {
        halfVoxSizeX = 0.5f;

        // This reads AVFirstPersonController.Instance, so that instance must exist when the block
        // is constructed. A yaw of 200 gives 2.22, rounds to 180 and yields yRot 90.
        float y = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
        y = Mathf.Round(y / 90) * 90;

        yRot = (int)y - 90;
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


    public override MeshData FaceDataUp(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // doorObject is NonSerialized and starts null after construction or load, so this builds
        // the door once per instance. The static prefab belongs to this class alone and loads on
        // first use.
        if (doorObject == null)
        {
            if (doorPrefab == null)
            {
                doorPrefab = (GameObject)Resources.Load("Objects/DoorBlue");
            }
            // setup door object here
            doorObject = new GameObject();
            GameObject newDoor = GameObject.Instantiate(doorPrefab);
            newDoor.transform.parent = doorObject.transform;

            newDoor.transform.localPosition = Vector3.zero;
            newDoor.transform.localRotation = Quaternion.Euler(new Vector3(0, yRot, 0));

            doorObject.transform.parent = chunk.transform;
            doorObject.transform.localPosition = new Vector3(x, y + halfVoxSizeY, z);
            doorObject.gameObject.name = "DOOR";
        }


        return base.FaceDataUp(chunk, x, y, z, meshData);
    }


    public override void OnDestroy()
    {
        UnityEngine.Object.Destroy(doorObject);
        base.OnDestroy();
    }
}
