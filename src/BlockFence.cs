/*
 * Draws a thin fence post and links it by a panel to a nearby post at the same height. A post
 * joins a shared static list the first time its west face is built, recording its chunk and world
 * cell. While it has no target, each build searches that list for the nearest suitable post and
 * flags that post's chunk. It then draws a two-sided panel from the target to itself. Destroying a
 * post unlinks posts that targeted it and leaves the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlockFence : Block
{
    [NonSerialized]
    public bool hasFence = false;
    [NonSerialized]
    private bool added = false;

    /// <summary>
    /// Not NonSerialized, so a chosen link is kept with the block; while it is set, the search is
    /// skipped and only the panel is redrawn.
    /// </summary>
    private BlockFence targetFence;
    private BlockFence previousFence;
    [NonSerialized]
    private BlockFence targetFence2;

    [NonSerialized]
    public static List<BlockFence> fenceList = new List<BlockFence>();
    /// <summary>
    /// Set together with registration, so every listed post has its world cell.
    /// </summary>
    public WorldPos pos;

    [NonSerialized]
    public CydaTec.Chunk chunk;

    /// <summary>
    /// Panels span y ± (halfVoxSizeY − fencePanelHeight), stopping short of the post's top and
    /// bottom.
    /// </summary>
    private float fencePanelHeight = 0.1f;

    public BlockFence() : base()
    {
        // The west face below lies 0.1 from the cell centre, and panels attach at half that
        // distance, 0.05.
        halfVoxSizeX = 0.1f;
        if (fenceList == null)
            fenceList = new List<BlockFence>();
    }

    public override bool IsSolid(Direction direction)
    {
        return false;
    }
    public override bool IsTransparent()
    {
        return true;
    }
    public override bool IsFlammable()
    {
        return true;
    }
    
    public override Tile TexturePosition(Direction direction)
    {
        Tile ret = new Tile();

        switch (direction)
        {
            case Direction.up:
                ret.x = 4;
                ret.y = 14;
                break;
            case Direction.down:
                ret.x = 4;
                ret.y = 14;
                break;
            case Direction.north:
                ret.x = 4;
                ret.y = 14;
                break;
            case Direction.east:
                ret.x = 4;
                ret.y = 14;
                break;
            case Direction.south:
                ret.x = 4;
                ret.y = 14;
                break;
            case Direction.west:
                ret.x = 2;
                ret.y = 14;
                break;

        }

        return ret;
    }

    public override MeshData FaceDataUp(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return base.FaceDataUp(chunk, x, y, z, meshData);
    }
    public override MeshData BlockData(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // All six faces are called unconditionally, so FaceDataWest, which does registration and
        // linking, runs on every build.
        meshData.useRenderDataForCol = true;

        meshData = this.FaceDataUp(chunk, x, y, z, meshData);
        meshData = this.FaceDataDown(chunk, x, y, z, meshData);
        meshData = this.FaceDataNorth(chunk, x, y, z, meshData);
        meshData = this.FaceDataEast(chunk, x, y, z, meshData);
        meshData = this.FaceDataSouth(chunk, x, y, z, meshData);
        meshData = this.FaceDataWest(chunk, x, y, z, meshData);

        return meshData;
    }

    public override MeshData FaceDataWest(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // Only posts that have been built at least once are in the list and can become targets.
        if (added == false)
        {
            this.chunk = chunk;
            fenceList.Add(this);
            pos = new WorldPos(x + chunk.worldPos.x, y + chunk.worldPos.y, z + chunk.worldPos.z);
            added = true;
        }

        float distance = 0;
        Vector3 targetPos = Vector3.zero;

        if (targetFence == null)
        {
            foreach(BlockFence fence in fenceList)
            {
                // Example: a post at (0,5,0), with others at (3,5,0), (0,5,4) and (2,6,0), picks
                // (3,5,0). The other y is rejected, and 3 beats 4. A post exactly 5 away fails the
                // test. distance 0 means nothing found yet, which works because equal cells are
                // excluded.
                if (fence != this && pos.Equals(fence.pos) == false)
                {
                    float dist = Vector3.Distance(new Vector3(pos.x, pos.y, pos.z), new Vector3(fence.pos.x, fence.pos.y, fence.pos.z));
                    if (dist < 5 && pos.y == fence.pos.y)
                    {
                        if (distance == 0 || dist < distance)
                        {
                            // Rejecting a post that already points here, or whose target sits at
                            // this cell, keeps a pair from linking to each other.
                            if (fence.targetFence != this)
                            {
                                if( fence.targetFence == null || pos.Equals(fence.targetFence.pos) == false)
                                {
                                    distance = dist;
                                    targetPos = new Vector3(fence.pos.x - chunk.worldPos.x, fence.pos.y - chunk.worldPos.y, fence.pos.z - chunk.worldPos.z);
                                    targetFence = fence;
                                }
                            }
                        }
                    }
                }
            }

            if(targetFence != null)
            {
                if(targetFence.chunk != null)
                    targetFence.chunk.updateFromUser = true;
            }
        }

        if (targetFence != null)
        {
            // Recomputed each build from the target's world cell minus this chunk's origin, so a
            // target in another chunk lands correctly: world x 17 with origin 16 gives local x 1.
            targetPos = new Vector3(targetFence.pos.x - chunk.worldPos.x, targetFence.pos.y - chunk.worldPos.y, targetFence.pos.z - chunk.worldPos.z);
            // panel 1
            meshData.AddVertex(new Vector3((targetPos.x), y - (halfVoxSizeY - fencePanelHeight), (targetPos.z)));
            meshData.AddVertex(new Vector3((targetPos.x), y + (halfVoxSizeY - fencePanelHeight), (targetPos.z)));
            meshData.AddVertex(new Vector3((x) - halfVoxSizeX /2, y + (halfVoxSizeY - fencePanelHeight), z - halfVoxSizeX));
            meshData.AddVertex(new Vector3((x) - halfVoxSizeX / 2, y - (halfVoxSizeY - fencePanelHeight), z - halfVoxSizeX));

            meshData.AddQuadTriangles();
            meshData.uv.AddRange(FaceUVs(Direction.west));

            // panel 2
            meshData.AddVertex(new Vector3((x) - halfVoxSizeX / 2, y - (halfVoxSizeY - fencePanelHeight), z - halfVoxSizeX));
            meshData.AddVertex(new Vector3((x) - halfVoxSizeX / 2, y + (halfVoxSizeY - fencePanelHeight), z - halfVoxSizeX));
            meshData.AddVertex(new Vector3((targetPos.x), y + (halfVoxSizeY - fencePanelHeight), (targetPos.z)));
            meshData.AddVertex(new Vector3((targetPos.x), y - (halfVoxSizeY - fencePanelHeight), (targetPos.z)));

            meshData.AddQuadTriangles();
            meshData.uv.AddRange(FaceUVs(Direction.west));
        }

        // The post's own west face is drawn with or without a panel, using Direction.up UVs.
        meshData.AddVertex(new Vector3((x) - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3((x) - halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3((x) - halfVoxSizeX, y + halfVoxSizeY, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3((x) - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.up));
        return meshData;
    }
    public override void OnDestroy()
    {
        // Clears links that point at this fence and flags their chunks, so the other fences drop
        // their panels and search again on their next build.
        foreach(BlockFence fence in fenceList)
        {
            if(fence != this)
            {
                if(fence.targetFence == this)
                {
                    fence.targetFence = null;
                    if(fence.chunk != null)
                        fence.chunk.updateFromUser = true;
                }
            }
        }

        // Removal waits until after the loop, since changing the list during foreach would break
        // the enumeration.
        fenceList.Remove(this);

        base.OnDestroy();
    }


}
