/*
 * A door block that is shown through a prefab rather than the chunk's own faces, and is
 * transparent, non-solid and skipped for collision. The constructor fixes a rotation from the
 * player's facing. The first FaceDataUp call builds a container under the chunk that holds the
 * rotated prefab, then still hands off to the base face code. OnDestroy removes that container.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockDoor : Block
{
    [NonSerialized]
    GameObject doorObject;
    [NonSerialized]
    static GameObject doorPrefab;

    int yRot = 0;

    public BlockDoor()
    {
        halfVoxSizeX = 0.5f;

        // AVFirstPersonController.Instance must exist when the block is made. A yaw of 100 rounds
        // to 90 and gives yRot 0, and a yaw of 350 rounds to 360 and gives yRot 270.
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
        // doorObject is NonSerialized, so a new or deserialized block rebuilds its door here once.
        // The static prefab loads on first use and is shared by every BlockDoor.
        if(doorObject == null)
        {
            if (doorPrefab == null)
            {
                doorPrefab = (GameObject) Resources.Load("Objects/Door");
            }
            // setup door object here
            doorObject = new GameObject();
            GameObject newDoor = GameObject.Instantiate(doorPrefab);
            newDoor.transform.parent = doorObject.transform;

            newDoor.transform.localPosition = Vector3.zero;
            newDoor.transform.localRotation = Quaternion.Euler(new Vector3(0,yRot,0));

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
