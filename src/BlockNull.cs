/*
 * Adds no geometry but reports every side solid, so neighbour face checks like those in BlockPoop
 * skip faces that touch it.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockNull : Block
{
    public BlockNull():base()
    {
        
    }

    public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return meshData;
    }
    public override bool IsSolid(Direction direction)
    {
        return true;
    }
}
