/*
 * Fills a cloud's block grid with sand columns whose heights come from 2D Perlin noise. It also
 * offers helpers that convert world coordinates to a cloud's or chunk's local indices before
 * writing a block. ChunkGen walks every x,z column of the area, CloudColumnGen stacks blocks
 * upward from the cloud's base, and SetBlock discards any cell outside the cloud's grid.
 */
using UnityEngine;

public class CloudGen
{
    private int seed = 1337;

    private float cloudFrequency = 0.1f;
    private bool first = true;

    public CydaTec.Cloud ChunkGen(CydaTec.Cloud cloud)
    {
        for (int x = cloud.worldPos.x; x < cloud.worldPos.x + CydaTec.Chunk.chunkSizeX; x++)
        {
            for (int z = cloud.worldPos.z; z < cloud.worldPos.z + CydaTec.Chunk.chunkSizeZ; z++)
            {
                cloud = CloudColumnGen(cloud, x, z);
            }
        }
        return cloud;
    }

    public CydaTec.Cloud CloudColumnGen(CydaTec.Cloud cloud, int x, int z)
    {
        // Example: noise 0.5 times amplitude 16 floors to 8. The inclusive loop below then places
        // 9 blocks, from base y through base y + 8.
        float height = GetNoise(x, z, seed, cloudFrequency, 16);
        for (int y = cloud.worldPos.y; y <= (cloud.worldPos.y + height); y++)
        {
            SetBlock(x, y, z, new BlockSand(), cloud, true);
        }
        return cloud;
    }

    public static int GetNoise(int x, int z, int seed, float frequency, float amplitude)
    {
        // The seed shifts where the noise is sampled. Frequency 0.1 means neighbouring columns
        // sample points 0.1 apart, which gives smooth height changes.
        int noise = Mathf.FloorToInt(Mathf.PerlinNoise((seed + x) * frequency, (seed + z) * frequency) * amplitude);
        return noise;
    }

    public static float GetNoiseFloat(int x, int z, int seed, float frequency, float amplitude)
    {
        float noise = Mathf.PerlinNoise((seed + x) * frequency, (seed + z) * frequency) * amplitude;
        return noise;
    }

    public static void SetBlock(int x, int y, int z, Block block, CydaTec.Cloud cloud, bool replaceBlocks = false)
    {
        x -= cloud.worldPos.x;
        y -= cloud.worldPos.y;
        z -= cloud.worldPos.z;

        if (CydaTec.Cloud.InRangeX(x) && CydaTec.Cloud.InRangeY(y) && CydaTec.Cloud.InRangeZ(z))
        {
            if (replaceBlocks || cloud.blocks[x, y, z] == null)
                cloud.SetBlock(x, y, z, block);
        }
    }

    public static void SetBlockIfNull(int x, int y, int z, Block block, CydaTec.Chunk chunk, bool replaceBlocks = false)
    {
        x -= chunk.worldPos.x;
        y -= chunk.worldPos.y;
        z -= chunk.worldPos.z;
        
        if (CydaTec.Chunk.InRangeX(x) && CydaTec.Chunk.InRangeY(y) && CydaTec.Chunk.InRangeZ(z))
        {
            if (chunk.blocks[x, y, z] == null)
                chunk.SetBlock(x, y, z, block, true);
        }

    }

    /// <summary>
    /// Only y is checked, so x and z must already lie inside the chunk; otherwise the array access
    /// throws IndexOutOfRangeException.
    /// </summary>
    public static void SetBlockNoCheck(int x, int y, int z, Block block, CydaTec.Chunk chunk, bool replaceBlocks = false)
    {
        x -= chunk.worldPos.x;
        y -= chunk.worldPos.y;
        z -= chunk.worldPos.z;

        if (CydaTec.Chunk.InRangeY(y))
        {
            if (chunk.blocks[x, y, z] == null)
                chunk.SetBlock(x, y, z, block);
        }

    }
}
