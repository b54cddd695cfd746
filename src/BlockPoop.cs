/*
 * Defines a non-solid, non-colliding, transparent block that draws its cube faces only toward open
 * neighbours. The first time it is meshed, it places an instance of the Objects/Poop resource at
 * its position inside the chunk. The prefab is loaded once and cached in a static field shared by
 * every instance, while each block keeps its own spawned wrapper object. OnDestroy removes that
 * wrapper together with the child instance under it.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockPoop : Block
{
    /// <summary>
    /// Per-block wrapper around the spawned prefab. It is kept out of serialization, so a
    /// deserialized block spawns a fresh one on its next mesh build.
    /// </summary>
    [NonSerialized]
    private GameObject poopObject;

    [NonSerialized]
    private static GameObject poopPrefab;

    public BlockPoop() : base()
    {
        // Overrides the inherited half-size before any face data is built.
        halfVoxSizeX = 0.5f;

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
        return base.FaceDataUp(chunk, x, y, z, meshData);
    }

    

    public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.useRenderDataForCol = true;

        // Each of the six checks draws a face when the neighbour is missing or is not solid on the
        // side that faces back. For example, the block above is asked IsSolid(Direction.down).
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

        // This null check makes repeated mesh rebuilds reuse the existing object instead of
        // spawning another.
        if (poopObject == null)
        {
            if (poopPrefab == null)
            {
                poopPrefab = (GameObject)Resources.Load("Objects/Poop");
            }

            poopObject = new GameObject();

            // The instance sits at zero offset and rotation under the wrapper, so positioning only
            // the wrapper places the model.
            GameObject newPoop = MonoBehaviour.Instantiate(poopPrefab);
            newPoop.transform.parent = poopObject.transform;
            newPoop.transform.localPosition = Vector3.zero;
            newPoop.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));


            poopObject.transform.parent = chunk.transform;

            // These are local coordinates under the chunk, so x, y and z are block indices within
            // that chunk.
            poopObject.transform.localPosition = new Vector3(x, y, z);
            poopObject.gameObject.name = "POOP";
        }

        return meshData;
    }

    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(poopObject);

        base.OnDestroy();
    }
}
