/*
 * Describes a thin, non-solid torch block that owns a point light with a fire particle effect as
 * well as its normal faces. FaceDataUp creates the light once per block instance under the chunk
 * and then lets the base class add the top face. OnDestroy destroys the light and clears the
 * reference.
 */
using UnityEngine;
using CydaTec;

/// <summary>
/// Torch block
/// </summary>
[System.Serializable]
public class BlockTorch : Block {

    /// <summary>
    /// Not serialized, so a loaded torch gets a new light on its next mesh build.
    /// </summary>
    [System.NonSerialized]
    GameObject torchLight = null;

    /// <summary>
    /// Shared by every torch, and loaded only while it is still null.
    /// </summary>
    [System.NonSerialized]
    private static GameObject firePrefab = null;

    public BlockTorch() {
        // Narrows the block to 0.2 across wherever halfVoxSizeX is used.
        halfVoxSizeX = 0.1f;
    }

    /// <summary>
    /// This block is never going to be solid!
    /// </summary>
    /// <returns></returns>
    public override bool IsSolid(Block.Direction direction) {
        return false;
    }

    /// <summary>
    /// Texture position.
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    public override Block.Tile TexturePosition(Block.Direction direction) {
        Block.Tile tile = new Block.Tile();
        switch (direction) {
            case Block.Direction.up:
                tile.x = 0;
                tile.y = 12;
                break;
            case Block.Direction.down:
                tile.x = 1;
                tile.y = 12;
                break;
            case Block.Direction.north:
                tile.x = 2;
                tile.y = 12;
                break;
            case Block.Direction.east:
                tile.x = 3;
                tile.y = 12;
                break;
            case Block.Direction.south:
                tile.x = 4;
                tile.y = 12;
                break;
            case Block.Direction.west:
                tile.x = 5;
                tile.y = 12;
                break;
        }
        return tile;
    }

    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData) {

        // The guard stops a chunk mesh rebuild from stacking extra lights on the same torch.
        if (torchLight == null) {
            if (firePrefab == null) {
                firePrefab = (GameObject)Resources.Load("Particles/VoxelFire");
            }
            GameObject newFire = GameObject.Instantiate(firePrefab);

            torchLight = new GameObject();
            Light light = torchLight.AddComponent<Light>();
            light.type = LightType.Point;
            light.intensity = 2f;
            light.range = 9f;

            torchLight.transform.parent = chunk.transform;
            newFire.transform.parent = torchLight.transform;
            newFire.transform.localPosition = Vector3.zero;

            // Placed 0.1 above the top face, in chunk-local coordinates because the light's parent
            // is the chunk.
            torchLight.transform.localPosition = new Vector3(x, y + halfVoxSizeY + 0.1f, z);

            torchLight.gameObject.name = "TORCH LIGHT";

        }

        // Unlike the seahorse block, the top face is still drawn, through Block's own builder.
        return base.FaceDataUp(chunk, x, y, z, meshData);
    }

    public override void OnDestroy() {
        GameObject.Destroy(torchLight);
        // Cleared so that a later FaceDataUp on this instance builds a new light instead of
        // skipping.
        torchLight = null;
        base.OnDestroy();
    }
}
