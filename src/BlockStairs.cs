/*
 * Describes a stairs block whose mesh is three steps, each one third high. Its facing is set at
 * construction from the player's current yaw, snapped to a multiple of 90 degrees. The snapped yaw
 * is kept in the serialized yRot, and BlockData rebuilds the non-serialized quaternion from it
 * before calling all six face builders. Each face builder lays out vertices in an unrotated frame
 * where the steps climb toward +z, then turns every vertex about the voxel centre with that
 * quaternion. No face is reported solid.
 */
using UnityEngine;
using CydaTec;

/// <summary>
/// Stairs block
/// </summary>
[System.Serializable]
public class BlockStairs : Block {

    public WorldPos pos;

    /// <summary>
    /// Facing in whole degrees. The constructor only ever stores 0, 90, 180, 270 or 360 here. This
    /// field is serialized, unlike qAngle, so it is the value that survives saving.
    /// </summary>
    int yRot = 0;

    /// <summary>
    /// Built from yRot by SetQuat. Because it is not serialized, it has to be rebuilt after
    /// loading, which BlockData does.
    /// </summary>
    [System.NonSerialized]
    Quaternion qAngle;

    public BlockStairs() {
        // A half width of 0.5 makes the treads and walls span the whole voxel. The z extents are
        // also taken from halfVoxSizeX.
        halfVoxSizeX = 0.5f;

        // Reads the yaw of the player controller singleton when the block is constructed, so
        // AVFirstPersonController.Instance must exist at that point.
        float angle = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
        // Snaps to the nearest quarter turn. 130 / 90 = 1.44, which rounds to 1, giving 90. 350
        // gives 3.89, which rounds to 4, giving 360 (the same rotation as 0). 225 gives exactly
        // 2.5, which Mathf.Round sends to the even 2, giving 180.
        angle = Mathf.Round(angle / 90) * 90;

        yRot = (int)angle;

        SetQuat();
    }

    private void SetQuat() {
        // Only yaw is applied, so vertices keep their height and turn in the horizontal plane.
        qAngle = Quaternion.Euler(0, yRot, 0);
    }

    /// <summary>
    /// Both the rise of one step and the depth of one tread; three of them make the full climb.
    /// </summary>
    float thirdVoxSize = 0.33333333333f;

    /// <summary>
    /// Stairs are not solid.
    /// </summary>
    /// <returns></returns>
    public override bool IsSolid(Block.Direction direction) {
        return false;
    }

    /// <summary>
    /// Stairs texture
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    public override Block.Tile TexturePosition(Block.Direction direction) {
        // Each face takes its own column in row 7, in the order up, down, north, east, south,
        // west.
        Block.Tile tile = new Block.Tile();
        switch (direction) {
            case Block.Direction.up:
                tile.x = 0;
                tile.y = 7;
                break;
            case Block.Direction.down:
                tile.x = 1;
                tile.y = 7;
                break;
            case Block.Direction.north:
                tile.x = 2;
                tile.y = 7;
                break;
            case Block.Direction.east:
                tile.x = 3;
                tile.y = 7;
                break;
            case Block.Direction.south:
                tile.x = 4;
                tile.y = 7;
                break;
            case Block.Direction.west:
                tile.x = 5;
                tile.y = 7;
                break;
        }

        return tile;
    }

    /// <summary>
    /// Three treads at heights of one, two and three thirds, each one third deep along z. Vertices
    /// are rotated about the voxel centre by subtracting the centre, rotating, and adding it back.
    /// </summary>
    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData) {

        // With yRot 90, an unrotated offset of (0, 0, 1) from the centre becomes (1, 0, 0), so
        // steps that climb toward +z climb toward +x instead. With yRot 0 the vertices are
        // unchanged.
        Vector3 center = new Vector3(x, y, z);

        // Tread one starts at the front edge z - halfVoxSizeX and reaches one third back. Each
        // later tread is one third higher and one third further back, so tread three ends at z +
        // halfVoxSizeX.
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - center) + center);

        // Every quad in this class follows the same order: four AddVertex calls, then
        // AddQuadTriangles, then that face's UVs. All three treads reuse the up tile.
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.up));


        // 2nd step

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z - halfVoxSizeX + thirdVoxSize) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.up));


        // 3rd
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 3) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 3) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.up));
        return meshData;
    }

    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData) {

        Vector3 center = new Vector3(x, y, z);

        // One full-height wall at z + halfVoxSizeX closes the tall back end of the steps, before
        // rotation.
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));
        return meshData;
    }

    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData) {
        Vector3 center = new Vector3(x, y, z);

        // The lowest of three risers, each one third high, stands on the front edge and rises from
        // the bottom to tread one.
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));


        // The second riser spans one to two thirds in height at z - halfVoxSizeX + thirdVoxSize,
        // the back edge of tread one.
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        
        // 3rd
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        // The top riser rises from two thirds to full height at the back edge of tread two.
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        return meshData;
    }

    public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData) {
        // qAngle is rebuilt from yRot before any face method reads it, so a block loaded from save
        // data keeps its facing.
        SetQuat();

        meshData.useRenderDataForCol = true;

        // All six faces are added with no neighbour check. FaceDataDown is not overridden here, so
        // it is Block's own version.
        meshData = FaceDataUp(chunk, x, y, z, meshData);
        meshData = FaceDataDown(chunk, x, y, z, meshData);
        meshData = FaceDataNorth(chunk, x, y, z, meshData);
        meshData = FaceDataEast(chunk, x, y, z, meshData);
        meshData = FaceDataSouth(chunk, x, y, z, meshData);
        meshData = FaceDataWest(chunk, x, y, z, meshData);

        return meshData;
    }

    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData) {

        Vector3 center = new Vector3(x, y, z);

        // The side profile is three stacked strips on the plane x - halfVoxSizeX. The bottom strip
        // spans the full depth, the middle one starts one third back and the top one two thirds
        // back, tracing the outline of the steps.
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));


        // 2nd
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));



        // 3rd
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));
        return meshData;
    }

    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData) {
        Vector3 center = new Vector3(x, y, z);

        // The same stepped profile on the plane x + halfVoxSizeX, with vertices listed in the
        // opposite z order from the west side, which reverses the winding.
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));


        // 2nd
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z - halfVoxSizeX + thirdVoxSize) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2f, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        // 3rd
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z + halfVoxSizeX) - center) + center);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z + halfVoxSizeX) - center) + center);

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));
        return meshData;
    }

    /// <summary>
    /// Turns every vertex already in meshData, not just this block's, by 180 degrees about the
    /// world origin rather than the voxel centre, so (3, 1, 2) becomes (-3, 1, -2). yRot and qAngle
    /// are left unchanged.
    /// </summary>
    public MeshData RotateMesh(MeshData meshData) {
        Quaternion q = Quaternion.Euler(0, 180, 0);

        for (int i = 0; i < meshData.vertices.Count; i++) {
            meshData.vertices[i] = q * meshData.vertices[i];
        }

        return meshData;
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }
}
