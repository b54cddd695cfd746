/*
 * Builds a three-step staircase block, rotated in quarter turns about its vertical centre line to
 * match the way the player faces when it is created. The constructor snaps the player's yaw to a
 * multiple of 90 and stores it in yRot. BlockData rebuilds the rotation quaternion from yRot, then
 * calls all six face builders, which append quads to a shared MeshData. Each builder lays out its
 * corners in an unrotated frame, rotates each corner's offset from the block centre by qAngle, and
 * adds the centre back, so the whole shape turns about the centre.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CydaTec;

[Serializable]
public class BlockHalfRoof : Block
{
    public WorldPos pos;
    /// <summary>
    /// Snapped yaw in degrees. Unlike qAngle it is serialized, so it keeps the block's facing
    /// through save and load.
    /// </summary>
    int yRot;
    /// <summary>
    /// Derived from yRot by SetQuat and not serialized, so it has to be rebuilt before the builders
    /// use it; BlockData does this first.
    /// </summary>
    [NonSerialized]
    Quaternion qAngle;

    /// <summary>
    /// One third of a block (2/6). Each step of the stair is this high and this deep.
    /// </summary>
    float thirdVoxSize = 2f / 6;

    /// <summary>
    /// Reads the player's current yaw, so AVFirstPersonController.Instance must exist whenever a
    /// roof block is created. A yaw of 130° gives 1.44, which rounds to 1, so 90. A yaw of 350°
    /// gives 3.89, which rounds to 4, so 360, the same facing as 0. A yaw of 225° gives exactly
    /// 2.5, which Mathf.Round rounds to the even 2, so 180.
    /// </summary>
    public BlockHalfRoof()
    {
        // Sets the horizontal half size to 0.5 so the three thirds together span the full depth.
        // halfVoxSizeY keeps its inherited value.
        halfVoxSizeX = 0.5f;

        float angle = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
        angle = (Mathf.Round(angle / 90)) * 90;

        yRot = (int)angle;
        SetQuat();
    }

    void SetQuat()
    {
        qAngle = Quaternion.Euler(0, yRot, 0);
    }

    public override bool IsSolid(Direction direction)
    {
        return false;
    }

    /// <summary>
    /// Uses atlas row 8, columns 0 to 5, for up, down, north, east, south and west. Every quad a
    /// builder adds uses that builder's direction, so all three treads share the up tile and all
    /// three risers share the south tile.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();
        switch (direction)
        {
            case Direction.up:
                tile.x = 0;
                tile.y = 8;
                break;
            case Direction.down:
                tile.x = 1;
                tile.y = 8;
                break;
            case Direction.north:
                tile.x = 2;
                tile.y = 8;
                break;
            case Direction.east:
                tile.x = 3;
                tile.y = 8;
                break;
            case Direction.south:
                tile.x = 4;
                tile.y = 8;
                break;
            case Direction.west:
                tile.x = 5;
                tile.y = 8;
                break;
        }

        return tile;
    }

    /// <summary>
    /// Adds the three treads. Tread k (1 to 3) is a horizontal quad at height y - halfVoxSizeY +
    /// k·thirdVoxSize, spanning the full width and the depth band from z - halfVoxSizeX +
    /// (k-1)·third to z - halfVoxSizeX + k·third. With halfVoxSizeX at 0.5, the bands run z-0.5 to
    /// z-1/6, z-1/6 to z+1/6 and z+1/6 to z+0.5, so before rotation the treads rise toward +z.
    /// </summary>
    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // Rotation pivot. Each corner is offset from here, rotated by qAngle and moved back, so
        // the shape turns about the block's vertical centre line rather than the world origin.
        Vector3 point = new Vector3(x, y, z);

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.up));

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.up));

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 3) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 3) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.up));

        return meshData;
    }

    /// <summary>
    /// Adds one full-height wall at z + halfVoxSizeX before rotation, closing the high end of the
    /// stair.
    /// </summary>
    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        Vector3 point = new Vector3(x, y, z);

        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));

        return meshData;
    }
    /// <summary>
    /// Adds the three risers. Riser k is a vertical quad from (k-1)·third to k·third above the
    /// bottom, set back by (k-1)·third from the front edge. Each riser therefore meets the front
    /// edge of the tread that FaceDataUp places at its top height; for example, riser 2 sits at
    /// z-0.5+1/3 and ends where tread 2 begins.
    /// </summary>
    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        Vector3 point = new Vector3(x, y, z);

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x + halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        return meshData;
    }

    /// <summary>
    /// SetQuat runs first because qAngle is not serialized and every builder below relies on it.
    /// All six builders are called regardless of neighbours, so no face is culled. FaceDataDown is
    /// not overridden in this class, so the inherited version supplies the bottom. The mesh is also
    /// flagged through useRenderDataForCol.
    /// </summary>
    public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        SetQuat();

        meshData.useRenderDataForCol = true;

        meshData = this.FaceDataUp(chunk, x, y, z, meshData);
        meshData = this.FaceDataDown(chunk, x, y, z, meshData);
        meshData = this.FaceDataNorth(chunk, x, y, z, meshData);
        meshData = this.FaceDataEast(chunk, x, y, z, meshData);
        meshData = this.FaceDataSouth(chunk, x, y, z, meshData);
        meshData = this.FaceDataWest(chunk, x, y, z, meshData);

        return meshData;
    }

    /// <summary>
    /// Side profile in the plane x - halfVoxSizeX: three quads, each one third high. Strip k runs
    /// from z - halfVoxSizeX + (k-1)·third back to z + halfVoxSizeX, which traces the stepped
    /// outline of the treads and risers.
    /// </summary>
    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        Vector3 point = new Vector3(x, y, z);

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));

        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3(x - halfVoxSizeX, y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));

        return meshData;
    }

    /// <summary>
    /// Same stepped profile in the plane x + halfVoxSizeX, with the corners listed in the opposite
    /// order to FaceDataWest.
    /// </summary>
    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        Vector3 point = new Vector3(x, y, z);

        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY, z - halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY, z + halfVoxSizeX) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize * 2, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize, z + halfVoxSizeX) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize * 2, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize * 3, z - halfVoxSizeX + thirdVoxSize * 2) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize * 3, z + halfVoxSizeX) - point) + point);
        meshData.AddVertex(qAngle * (new Vector3((x + halfVoxSizeX), y - halfVoxSizeY + thirdVoxSize * 2, z + halfVoxSizeX) - point) + point);
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        return meshData;
    }

    /// <summary>
    /// Turns every vertex already in meshData by 180° about the Y axis through the world origin,
    /// not about a block centre. The vertices are replaced in place and the same object is
    /// returned.
    /// </summary>
    public MeshData RotateMesh(MeshData meshData)
    {
        Quaternion newQuat = Quaternion.Euler(0, 180, 0);
        for (int v=0; v < meshData.vertices.Count; v ++)
        {
            meshData.vertices[v] = newQuat * meshData.vertices[v];
        }
        return meshData;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
