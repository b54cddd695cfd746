/*
 * Turns a block into a burning copy of itself that keeps the wrapped block's shape, textures and
 * most flags. It reports itself as fire and not flammable, and adds a rotated flame object in its
 * cell. Each fire registers in a shared list stepped by the static OnUpdate. Every second of
 * accumulated time it ignites its neighbours. After three seconds it replaces its cell with water
 * at or below the water height, or air above it. Destroying the fire also destroys the wrapped
 * block.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class BlockFire : Block
{
    [NonSerialized]
    private GameObject fireObject;
    [NonSerialized]
    private static GameObject firePrefab;

    private Block overrideBlock;
    /// <summary>
    /// worldPos and chunk are filled only by MakeFire during the first BlockData call, so Update
    /// depends on that build having happened.
    /// </summary>
    [NonSerialized]
    private WorldPos worldPos;
    [NonSerialized]
    private CydaTec.Chunk chunk;

    [NonSerialized]
    private float destroyCount = 0;
    [NonSerialized]
    private float igniteCount = 0;

    /// <summary>
    /// Example with deltaTime 0.7: igniteCount reaches 1.4 on call 2 and resets to 0, dropping 0.4;
    /// destroyCount reaches 3.5 on call 5, so neighbours are ignited on calls 2 and 4 only.
    /// </summary>
    private const float timeTillDestroyed = 3f;
    private const float timeTillIgnite = 1f;

    public static List<BlockFire> FireList = new List<BlockFire>();

    private int yRot;
    public BlockFire(Block cloneBlock) : base()
    {
        isFire = true;
        overrideBlock = cloneBlock;

        halfVoxSizeX = 0.51f;

        float y = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
        y = Mathf.Round(y / 90) * 90;
        yRot = (int)(y - 90);

        // Every constructed fire is stepped by OnUpdate from here until OnDestroy removes it.
        FireList.Add(this);
    }

    public override bool IsSolid(Direction direction)
    {
        return overrideBlock.IsSolid(direction);
    }
    public override bool IsWater()
    {
        return overrideBlock.IsWater();
    }
    public override bool IsTransparent()
    {
        return overrideBlock.IsTransparent();
    }
    public override bool ShouldCollide()
    {
        return overrideBlock.ShouldCollide();
    }

    public override bool IsGrass()
    {
        return overrideBlock.IsGrass();
    }

    /// <summary>
    /// Not taken from the wrapped block, so a burning cell never reports itself flammable.
    /// </summary>
    public override bool IsFlammable()
    {
        return false;
    }

    public override Tile TexturePosition(Direction direction)
    {
        return overrideBlock.TexturePosition(direction);
    }
    public override MeshData FaceDataUp(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return overrideBlock.FaceDataUp(chunk, x, y, z, meshData);
    }

    /// <summary>
    /// Update returning true means the block was replaced. Its OnDestroy removes it from FireList,
    /// so the index is stepped back, also from 0, to avoid skipping the next fire.
    /// </summary>
    public static void OnUpdate(float deltaTime)
    {
        if (FireList != null)
        {
            for (int i = 0; i < FireList.Count; i++)
            {
                if (FireList[i].Update(deltaTime))
                {
                    i--;
                }
            }

        }
    }

    public bool Update(float deltaTime)
    {
        igniteCount += deltaTime;
        destroyCount += deltaTime;

        if (igniteCount >= timeTillIgnite)
        {
            igniteCount = 0;
            Terrain.IgniteNeighbours(worldPos, chunk);
        }

        if (destroyCount >= timeTillDestroyed)
        {
            // With waterHeight 10, a fire at y 10 leaves water and one at y 11 leaves air.
            if(worldPos.y <= TerrainGen.waterHeight)
                Terrain.SetBlockFromUser(worldPos, chunk, new BlockWater(), false);
            else
                Terrain.SetBlockFromUser(worldPos, chunk, new BlockAir(), false);

            destroyCount = 0;
            return true;
        }
        return false;
    }

    private void MakeFire(CydaTec.Chunk chunk, int x, int y, int z)
    {
        // Runs once per block; the flame is placed at (x, y, z) in chunk space, and worldPos is
        // then read back from its world position.
        if (fireObject == null)
        {
            if (firePrefab == null)
                firePrefab = (GameObject)Resources.Load("Objects/Fire");

            this.chunk = chunk;

            fireObject = new GameObject();
            GameObject fire = GameObject.Instantiate(firePrefab, fireObject.transform);
            fire.transform.localPosition = Vector3.zero;
            fire.transform.localRotation = Quaternion.Euler(new Vector3(0, yRot, 0));
            fireObject.transform.parent = chunk.transform;
            fireObject.transform.localPosition = new Vector3(x, y, z);
            fireObject.gameObject.name = "FIRE";

            worldPos = Terrain.GetBlockPos(fireObject.transform.position);
        }
    }

    public override void OnDestroy()
    {
        FireList.Remove(this);

        GameObject.Destroy(fireObject);
        // Objects the wrapped block made, such as a door or particle wrapper, are destroyed too.
        overrideBlock.OnDestroy();
        overrideBlock = null;
        base.OnDestroy();
    }

    public override MeshData FaceDataDown(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return overrideBlock.FaceDataDown(chunk, x, y, z, meshData);
    }

    public override MeshData FaceDataNorth(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return overrideBlock.FaceDataNorth(chunk, x, y, z, meshData);
    }

    public override MeshData FaceDataEast(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return overrideBlock.FaceDataEast(chunk, x, y, z, meshData);
    }

    public override MeshData FaceDataSouth(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return overrideBlock.FaceDataSouth(chunk, x, y, z, meshData);
    }

    public override MeshData FaceDataWest(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return overrideBlock.FaceDataWest(chunk, x, y, z, meshData);
    }

    public override MeshData BlockData(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // MakeFire runs before delegating, so the flame and stored position exist from the first
        // mesh build.
        MakeFire(chunk, x, y, z);
        return overrideBlock.BlockData(chunk, x, y, z, meshData);
    }

    public override MeshData CloudData(CydaTec.Cloud cloud, int x, int y, int z, MeshData meshData)
    {
        return overrideBlock.CloudData(cloud, x, y, z, meshData);
    }
    public override Vector2[] FaceUVs(Direction direction)
    {
        return overrideBlock.FaceUVs(direction);
    }
}
