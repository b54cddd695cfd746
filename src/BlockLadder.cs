/*
 * Defines a block that is not solid, transparent, does not collide and is flammable. Its cube
 * faces are culled against solid neighbours, and it also places a ladder model from a resource
 * prefab into the scene. The constructor snaps the player's yaw to a quarter turn, and BlockData
 * applies that angle when it first creates the model under the chunk. OnDestroy removes the model
 * again, and the prefab is loaded once and shared by all ladders.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using CydaTec;

[Serializable]
public class BlockLadder : Block
{
    /// <summary>
    /// Holder object for this block's model. It is not serialized, so after loading it starts null
    /// and BlockData creates a fresh one.
    /// </summary>
    [NonSerialized]
    GameObject ladderObject;
    /// <summary>
    /// Static, so it is loaded from Resources on first need and then reused by every ladder.
    /// </summary>
    [NonSerialized]
    static GameObject ladderPrefab;
    /// <summary>
    /// Yaw snapped to a multiple of 90: 130° becomes 90, and 225° becomes 180 because Mathf.Round
    /// takes the even integer at exactly .5.
    /// </summary>
    int yRot;

    /// <summary>
    /// Reads the player's yaw, so AVFirstPersonController.Instance must exist when a ladder is
    /// created.
    /// </summary>
    public BlockLadder()
    {
        halfVoxSizeX = 0.5f;

        float angle = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
        angle = (Mathf.Round(angle / 90)) * 90;

        yRot = (int)angle;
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

    public override bool IsFlammable()
    {
        return true;
    }

    /// <summary>
    /// Uses atlas row 30, columns 0 to 5, for up, down, north, east, south and west.
    /// </summary>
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
        return base.FaceDataUp(chunk, x, y, z, meshData);
    }

    /// <summary>
    /// A face is added when the neighbour on that side is missing (GetBlock returns null) or is not
    /// solid on the side touching this block. For example, the block at y+1 is asked about its down
    /// side, and the block at x-1 about its east side.
    /// </summary>
    public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.useRenderDataForCol = true;

        if (chunk.GetBlock(x, y + 1, z) == null || !chunk.GetBlock(x, y + 1, z).IsSolid(Direction.down))
        {
            meshData = this.FaceDataUp(chunk, x, y, z, meshData);
        }

        if (chunk.GetBlock(x, y - 1, z) == null || !chunk.GetBlock(x, y - 1, z).IsSolid(Direction.up))
        {
            meshData = this.FaceDataDown(chunk, x, y, z, meshData);
        }

        if (chunk.GetBlock(x, y, z + 1) == null || !chunk.GetBlock(x, y, z + 1).IsSolid(Direction.south))
        {
            meshData = this.FaceDataNorth(chunk, x, y, z, meshData);
        }

        if (chunk.GetBlock(x + 1, y, z) == null || !chunk.GetBlock(x + 1, y, z).IsSolid(Direction.west))
        {
            meshData = this.FaceDataEast(chunk, x, y, z, meshData);
        }

        if (chunk.GetBlock(x, y, z - 1) == null || !chunk.GetBlock(x, y, z - 1).IsSolid(Direction.north))
        {
            meshData = this.FaceDataSouth(chunk, x, y, z, meshData);
        }

        if (chunk.GetBlock(x - 1, y, z) == null || !chunk.GetBlock(x - 1, y, z).IsSolid(Direction.east))
        {
            meshData = this.FaceDataWest(chunk, x, y, z, meshData);
        }

        // Creates the model only once per block, so later rebuilds of the chunk mesh reuse it
        // instead of stacking copies.
        if (ladderObject == null)
        {
            if (ladderPrefab == null)
            {
                ladderPrefab = (GameObject)Resources.Load("Objects/Ladder");
            }

            // The prefab instance sits at the holder's origin and carries the yaw, so the holder
            // only carries position and can be placed without affecting the rotation.
            ladderObject = new GameObject();
            GameObject newLadder = GameObject.Instantiate(ladderPrefab);
            newLadder.transform.parent = ladderObject.transform;
            newLadder.transform.localPosition = Vector3.zero;
            newLadder.transform.localRotation = Quaternion.Euler(new Vector3(0, yRot, 0));


            // Parenting to the chunk first makes (x, y, z) a chunk-local position, the same frame
            // the mesh vertices use.
            ladderObject.transform.parent = chunk.transform;
            ladderObject.transform.localPosition = new Vector3(x, y, z);
            ladderObject.gameObject.name = "LADDER";
        }

        return meshData;
    }

    /// <summary>
    /// Destroys the holder, which in Unity also removes its child prefab instance, before the base
    /// cleanup runs.
    /// </summary>
    public override void OnDestroy()
    {
        GameObject.Destroy(ladderObject);
        base.OnDestroy();
    }
}
