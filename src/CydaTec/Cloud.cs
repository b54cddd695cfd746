/*
 * Holds one cloud's 8 x 55 x 8 block grid and draws it as a single mesh without a collider. Start
 * fills the grid through CloudGen, whose writes go through SetBlock and clear rendered. Update
 * then rebuilds the mesh on the next frame where rendered is false. Reads and writes outside the
 * grid are forwarded to the world in world coordinates.
 */
using UnityEngine;

namespace CydaTec
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public class Cloud : MonoBehaviour
    {
        #region Variables
        #region Public Variables
        public static int CloudSizeX = 8;
        public static int CloudSizeZ = 8;
        public static int CloudSizeY = 55;

        [HideInInspector]
        public Block[,,] blocks = new Block[CloudSizeX, CloudSizeY, CloudSizeZ];

        public World world;
        public WorldPos worldPos;

        public bool rendered = true;
        #endregion

        #region Private Variables
        private MeshFilter filter;
        #endregion
        #endregion

        void Start()
        {
            filter = gameObject.GetComponent<MeshFilter>();
            // The cloud fills its own grid here; SetBlock marks it for the mesh build in Update.
            new CloudGen().ChunkGen(this);
        }

        void Update()
        {
            // rendered doubles as the dirty flag: false means the grid changed since the last
            // build.
            if (!rendered)
                UpdateChunk();
        }

        #region Block Utilities

        public static bool InRangeX(int index)
        {
            if (index < 0 || index >= CloudSizeX)
                return false;

            return true;
        }

        public static bool InRangeY(int index)
        {
            if (index < 0 || index >= CloudSizeY)
                return false;

            return true;
        }

        public static bool InRangeZ(int index)
        {
            if (index < 0 || index >= CloudSizeZ)
                return false;

            return true;
        }

        public Block GetBlock(int x, int y, int z)
        {
            if (InRangeX(x) && InRangeY(y) && InRangeZ(z))
                return blocks[x, y, z];

            return world.GetBlock(worldPos.x + x, worldPos.y + y, worldPos.z + z);
        }

        public void SetBlock(int x, int y, int z, Block block, bool onlyIfEmpty = false)
        {
            if (InRangeX(x) && InRangeY(y) && InRangeZ(z))
            {
                // Any in-range write marks the cloud dirty, even when onlyIfEmpty leaves an
                // occupied cell unchanged.
                rendered = false;
                if (onlyIfEmpty)
                {
                    if(blocks[x, y, z] == null)
                        blocks[x, y, z] = block;
                }
                else
                    blocks[x, y, z] = block;
            }
            else
                world.SetBlock(worldPos.x + x, worldPos.y + y, worldPos.z + z, block, onlyIfEmpty);
        }
        #endregion


        void UpdateChunk()
        {
            rendered = true;

            MeshData meshData = new MeshData();
            for (int x = 0; x < CloudSizeX; x++)
            {
                for (int z = 0; z < CloudSizeZ; z++)
                {
                    // Every column is scanned over its full 55-cell height, since the cloud keeps
                    // no column heights.
                    for (int y = 0; y < CloudSizeY; y++)
                    {
                        if (blocks[x, y, z] == null)
                            continue;

                        // CloudData appends this block's geometry to the buffer and returns it, so
                        // the result is stored back.
                        meshData = blocks[x, y, z].CloudData(this, x, y, z, meshData);

                    }
                }
            }
            RenderMesh(meshData);
        }

        #region Rendering the Chunk
        void RenderMesh(MeshData meshData)
        {
            // Clear empties the old mesh first, so a smaller vertex array is not checked against
            // the old triangle indices.
            filter.mesh.Clear();
            filter.mesh.vertices = meshData.vertices.ToArray();
            filter.mesh.triangles = meshData.triangles.ToArray();
            filter.mesh.uv = meshData.uv.ToArray();
            filter.mesh.RecalculateNormals();
        }
        #endregion
    }
}
