/*
 * Describes a seaweed-like plant block, drawn as two crossed vertical quads with no top or bottom,
 * that also hosts an instance of the Particles/Fish resource just above itself. The particle
 * object is created the first time the top-face method runs; that method then adds no geometry.
 * The object is parented to the chunk at the block's local position. The loaded prefab is cached
 * statically for every instance, each block owns its own wrapper, and OnDestroy removes that
 * wrapper together with the particle instance under it.
 */
using CydaTec;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlockSeaweedFish : Block
{
    /// <summary>
    /// Per-block wrapper, excluded from serialization, so a reloaded block spawns a new one the
    /// next time its top face is built.
    /// </summary>
    [NonSerialized]
    GameObject fishParticles;
    [NonSerialized]
    static GameObject fishPrefab;

    public BlockSeaweedFish() : base()
    {
        
    }

    public override bool IsTransparent()
    {
        return true;
    }

    public override bool IsSolid(Direction direction)
    {
        return false;
    }

    public override bool IsGrass()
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
                tile.x = 2;
                tile.y = 14;
                break;

            case Direction.down:
                tile.x = 2;
                tile.y = 14;
                break;

            case Direction.north:
                tile.x = 5;
                tile.y = 14;
                break;

            case Direction.east:
                tile.x = 5;
                tile.y = 14;
                break;

            case Direction.south:
                tile.x = 5;
                tile.y = 14;
                break;

            case Direction.west:
                tile.x = 5;
                tile.y = 14;
                break;
        }

        return tile;
    }

    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // This guard makes chunk mesh rebuilds reuse the existing particles instead of stacking
        // copies.
        if (fishParticles == null)
        {
            if (fishPrefab == null)
            {
                fishPrefab = (GameObject)Resources.Load("Particles/Fish");
            }

            GameObject newFish = MonoBehaviour.Instantiate(fishPrefab);

            // The wrapper is parented to the chunk before the particle instance is attached, and
            // the instance then sits at zero offset inside it.
            fishParticles = new GameObject();
            fishParticles.transform.parent = chunk.transform;
            newFish.transform.parent = fishParticles.transform;
            newFish.transform.localPosition = Vector3.zero;

            // Lifts the particles above the block. For example, with y 10 and a halfVoxSizeY of
            // 0.5, the wrapper sits at height 10.6.
            fishParticles.transform.localPosition = new Vector3(x, (y + halfVoxSizeY) + 0.1f, z);
            fishParticles.gameObject.name = "Fish";
        }

        // Returns the mesh unchanged, so no top quad is drawn.
        return meshData;
    }

    public override MeshData FaceDataDown(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return meshData;
    }

    /// <summary>
    /// Builds a quad in the plane z through the centre, extending halfVoxSizeX on either side in x
    /// and y.
    /// </summary>
    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z + 0));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));

        return meshData;
    }

    /// <summary>
    /// Builds a quad in the plane x through the centre, crossing the north and south quads at right
    /// angles.
    /// </summary>
    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z + halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        return meshData;
    }

    /// <summary>
    /// Uses the north quad's corners in reverse order, so this quad faces the opposite way.
    /// </summary>
    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z + 0));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        return meshData;
    }

    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z - halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));

        return meshData;
    }

    /// <summary>
    /// Destroying the wrapper also removes its child particle instance.
    /// </summary>
    public override void OnDestroy()
    {
        MonoBehaviour.Destroy(fishParticles);
        base.OnDestroy();
    }
}
