/*
 * Draws a flower as two upright planes crossing at the cell centre and adds a particle effect
 * above it. The block reports itself transparent, non-solid, grass, flammable and non-colliding.
 * North and south emit the plane at z with opposite corner order, and east and west do the same
 * for the plane at x, so each plane shows from both sides. The top and bottom faces add no
 * geometry. Instead, the first top-face build spawns a wrapper under the chunk holding a copy of a
 * shared particle prefab, and destroying the block destroys that wrapper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlockFairyFlower : Block
{
    [NonSerialized]
    private GameObject fairyParticles;
    /// <summary>
    /// Loaded once and shared by every flower; the per-block wrapper is not stored, so a restored
    /// block spawns its own on its next top-face build.
    /// </summary>
    [NonSerialized]
    private static GameObject fairyPrefab;

    public BlockFairyFlower() : base()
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
    public override bool IsFlammable()
    {
        return true;
    }

    /// <summary>
    /// Top and bottom ask for tile (2,14), the four sides for (1,14); any other direction gets the
    /// Tile as constructed.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile ret = new Tile();

        switch (direction)
        {
            case Direction.up:
                ret.x = 2;
                ret.y = 14;
                break;
            case Direction.down:
                ret.x = 2;
                ret.y = 14;
                break;
            case Direction.north:
                ret.x = 1;
                ret.y = 14;
                break;
            case Direction.east:
                ret.x = 1;
                ret.y = 14;
                break;
            case Direction.south:
                ret.x = 1;
                ret.y = 14;
                break;
            case Direction.west:
                ret.x = 1;
                ret.y = 14;
                break;
        }

        return ret;
    }

    public override MeshData FaceDataUp(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // Chunk rebuilds call this again, so the null check keeps it to one effect per block;
        // meshData is returned unchanged, so no top quad is drawn.
        if (fairyParticles == null)
        {
            if (fairyPrefab == null)
                fairyPrefab = (GameObject)Resources.Load("Particles/Fairy");
            

            GameObject fairyParticlesObj = GameObject.Instantiate(fairyPrefab);
            fairyParticles = new GameObject();
            fairyParticles.transform.parent = chunk.transform;
            fairyParticlesObj.transform.parent = fairyParticles.transform;
            fairyParticlesObj.transform.localPosition = Vector3.zero;
            // The effect copy sits at the wrapper's origin, and the wrapper is lifted to y +
            // halfVoxSizeY + 0.1, placing the particles just above the flower's top edge.
            fairyParticles.transform.localPosition = new Vector3(x, y + halfVoxSizeY + 0.1f, z);
            fairyParticles.gameObject.name = "FAIRY";
        }

        return meshData;
    }

    public override MeshData FaceDataDown(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return meshData;
    }

    public override MeshData FaceDataNorth(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // Spans halfVoxSizeX each way in both x and y at the cell's z; FaceDataSouth lists the
        // same corners in reverse for the back side.
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, (z)));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, (z)));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, (z)));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, (z)));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));
        return meshData;
    }

    public override MeshData FaceDataEast(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // Same square in the plane through x, spanning z; FaceDataWest reverses the corner order.
        meshData.AddVertex(new Vector3((x), y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3((x), y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3((x), y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3((x), y - halfVoxSizeX, z + halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));
        return meshData;
    }

    public override MeshData FaceDataSouth(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, (z)));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, (z)));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, (z)));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, (z)));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));
        return meshData;
    }

    public override MeshData FaceDataWest(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3((x), y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3((x), y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3((x), y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3((x), y - halfVoxSizeX, z - halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));
        return meshData;
    }

    public override void OnDestroy()
    {
        // The particle copy under the wrapper is destroyed along with it.
        GameObject.Destroy(fairyParticles);

        base.OnDestroy();
    }
}
