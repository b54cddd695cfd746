/*
 * Describes a see-through plant block that does not collide and counts as grass. It is drawn as
 * two crossed quads through the voxel centre and carries a seahorse particle effect. During
 * meshing, FaceDataUp adds no geometry. On its first call for a block instance it instead makes a
 * holder object under the chunk, with one copy of the prefab inside it. The prefab is loaded once
 * and shared by every instance through a static field, while each block owns its holder and
 * destroys it in OnDestroy.
 */
using UnityEngine;
using CydaTec;

/// <summary>
/// Seaweed block with seahorse particles
/// </summary>
[System.Serializable]
public class BlockSeaweedSeahorse : Block {

    /// <summary>
    /// Per-block holder for the particle copy. It is not serialized, so it starts null after
    /// loading and FaceDataUp recreates it on the next mesh build.
    /// </summary>
    [System.NonSerialized]
    GameObject seahorseParticles = null;

    /// <summary>
    /// Shared by every instance, so Resources.Load runs only while this is still null.
    /// </summary>
    [System.NonSerialized]
    private static GameObject seahorsePrefab = null;

    public BlockSeaweedSeahorse() {
    }

    /// <summary>
    /// This block is transparent
    /// </summary>
    /// <returns></returns>
    public override bool IsTransparent() {
        return true;
    }

    /// <summary>
    /// Is this face solid or not?
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    public override bool IsSolid(Block.Direction direction) {
        return false;
    }

    /// <summary>
    /// This block counts as grass
    /// </summary>
    /// <returns></returns>
    public override bool IsGrass() {
        return true;
    }

    /// <summary>
    /// should the block collide with the player
    /// </summary>
    /// <returns></returns>
    public override bool ShouldCollide() {
        return false;
    }

    /// <summary>
    /// Seaweed texture position
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    public override Block.Tile TexturePosition(Block.Direction direction) {
        // Up and down use tile (2, 14) and all four side faces use (5, 14). A Direction not listed
        // returns the Tile as constructed.
        Block.Tile tile = new Block.Tile();
        switch (direction) {
            case Block.Direction.up:
                tile.x = 2;
                tile.y = 14;
                break;
            case Block.Direction.down:
                tile.x = 2;
                tile.y = 14;
                break;
            case Block.Direction.north:
                tile.x = 5;
                tile.y = 14;
                break;
            case Block.Direction.east:
                tile.x = 5;
                tile.y = 14;
                break;
            case Block.Direction.south:
                tile.x = 5;
                tile.y = 14;
                break;
            case Block.Direction.west:
                tile.x = 5;
                tile.y = 14;
                break;
        }
        return tile;
    }

    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData) {

        // The null check makes the effect one per block: rebuilding the chunk mesh calls this
        // method again but does not spawn a second seahorse.
        if (seahorseParticles == null) {
            if (seahorsePrefab == null) {
                seahorsePrefab = (GameObject)Resources.Load("Particles/Seahorse");
            }
            GameObject newSeahorse = GameObject.Instantiate(seahorsePrefab);

            seahorseParticles = new GameObject();

            // Because the holder is parented to the chunk, its local position can be set straight
            // from the voxel coordinates passed in, and the prefab copy sits at the holder's
            // origin.
            seahorseParticles.transform.parent = chunk.transform;
            newSeahorse.transform.parent = seahorseParticles.transform;
            newSeahorse.transform.localPosition = Vector3.zero;

            // Places the effect 0.1 above the block's top at y + halfVoxSizeY, in the chunk's
            // local space.
            seahorseParticles.transform.localPosition = new Vector3(x, y + halfVoxSizeY + 0.1f, z);

            seahorseParticles.gameObject.name = "Seahorse";

        }


        // No up quad is added, so the plant's visible shape comes only from the four side methods;
        // FaceDataDown below adds nothing either.
        return meshData;
    }

    public override MeshData FaceDataDown(Chunk chunk, int x, int y, int z, MeshData meshData) {
        return meshData;
    }

    /*
     * builds the crossed side quads of the plant mesh
     */
    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData) {
        // North and south both lie in the plane z with opposite vertex order, and east and west
        // both lie in the plane x, so the plant is two double-sided cards meeting at the centre.
        // halfVoxSizeX also sets the vertical offsets, so each card is as tall as it is wide.
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));
        return meshData;
    }

    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData) {
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));
        return meshData;
    }

    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData) {
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));
        return meshData;
    }

    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData) {
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));
        return meshData;
    }


    public override void OnDestroy() {
        // Destroying the holder also removes its seahorse child; this happens before the base
        // cleanup runs.
        GameObject.Destroy(seahorseParticles);
        base.OnDestroy();
    }
}
