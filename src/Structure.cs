using System;
using UnityEngine;

/// <summary>
/// A small block shape that TerrainGen places: a tree, a grass tuft or a seaweed stalk. voxels
/// holds one item per cell, layer by layer from the bottom (see CalcIndex); null is empty.
/// </summary>
public class Structure : ScriptableObject
{
	[Serializable]
	public class Voxel
	{
		public BlockObj.BlockType Type;
	}

	public int width, height, depth;

	public Voxel[] voxels;

	public int CalcIndex(int x, int y, int z)
	{
		return x + width * (z + depth * y);
	}
}
