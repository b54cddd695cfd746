/*
 * Holds a 10 x 70 x 10 grid of blocks and turns it into meshes. These are an opaque mesh with its
 * collider, a water mesh, a transparent mesh whose collider geometry is merged into the main
 * collider, and a non-walkable transparent mesh with its own collider. SetBlock marks update,
 * which rebuilds in a coroutine spread over frames. SetBlockFromUser marks updateFromUser, which
 * rebuilds at once and stops any running coroutine. Reads and writes outside the grid go to the
 * world in world coordinates, and rebuilds scan each column only up to its BlockHeights entry.
 */
using UnityEngine;
using System.Collections;

    namespace CydaTec
    {
        [RequireComponent(typeof(MeshRenderer))]
        [RequireComponent(typeof(MeshCollider))]
        [RequireComponent(typeof(MeshFilter))]
        public class Chunk : MonoBehaviour
        {
            #region Variables
            #region Public Variables
            /// <summary>
            /// Static, so every chunk shares one size. The arrays below are sized from these values
            /// when each chunk is created, 7000 cells in all.
            /// </summary>
            public static int chunkSizeX = 10, chunkSizeZ = 10, chunkSizeY = 70;

            [HideInInspector]
            public Block[,,] blocks = new Block[chunkSizeX, chunkSizeY, chunkSizeZ];

            [HideInInspector]
            public int[,] BlockHeights = new int[chunkSizeX, chunkSizeZ];

            /// <summary>
            /// Set by SetBlock. Update clears it and starts the coroutine rebuild.
            /// </summary>
            public bool update;
            /// <summary>
            /// Set by SetBlockFromUser. Update clears it and rebuilds within the same frame, but
            /// only on a frame where update is not also set.
            /// </summary>
            public bool updateFromUser;
            [HideInInspector]
            public bool rendered = true;

            public World world;
            public WorldPos worldPos;
            /// <summary>
            /// Raised by SetBlockFromUser and clamped to chunkSizeY - 1 at the start of each
            /// rebuild.
            /// </summary>
            public int maxHeight;

            /// <summary>
            /// Optional. Each render step below skips its filter when it is null.
            /// </summary>
            public MeshFilter waterFilter, transparentFilter, transparentNoWalkFilter;
            #endregion

            #region Private Variables
            private MeshFilter filter;
            private MeshCollider col;

            [SerializeField]
            private MeshCollider tranCol;

            /// <summary>
            /// These record whether an earlier rebuild produced transparent geometry, so a rebuild
            /// with none still clears the old mesh once.
            /// </summary>
            bool hadTransparency = false;
            bool hadNoWalkTransparency = false;
            #endregion

            /// <summary>
            /// The coroutine yields after every 100 non-null blocks, so a full 7000-cell section
            /// takes up to 70 frames.
            /// </summary>
            private int blocksPerFrame = 100;

            /// <summary>
            /// Handle of the latest coroutine rebuild, kept so UpdateChunkFromUser can stop it.
            /// </summary>
            private Coroutine updateRoutine;
            #endregion

            void Start()
            {
                // Every rebuild uses these cached components. Unity runs Start before the first
                // Update, so they are set before any rebuild.
                filter = gameObject.GetComponent<MeshFilter>();
                col = gameObject.GetComponent<MeshCollider>();
                
            }

            void Update()
            {
                // update wins when both flags are set, and updateFromUser then waits for the next
                // frame.
                if (update)
                {
                    update = false;
                    UpdateChunk();
                }
                else if (updateFromUser)
                {
                    updateFromUser = false;
                    UpdateChunkFromUser();
                }
            }

            #region Block Utilities

            /// <summary>
            /// These range checks against the shared static sizes guard every direct array access
            /// below.
            /// </summary>
            public static bool InRangeX(int index)
            {
                if (index < 0 || index >= chunkSizeX)
                    return false;

                return true;
            }

            public static bool InRangeY(int index)
            {
                if (index < 0 || index >= chunkSizeY)
                    return false;

                return true;
            }

            public static bool InRangeZ(int index)
            {
                if (index < 0 || index >= chunkSizeZ)
                    return false;

                return true;
            }

            public Block GetBlock(int x, int y, int z)
            {
                if (InRangeX(x) && InRangeY(y) && InRangeZ(z))
                    return blocks[x, y, z];

                // Local indices outside the grid, including negatives, are turned into world
                // coordinates and answered by the world, so an index one step past an edge still
                // resolves.
                return world.GetBlock(worldPos.x + x, worldPos.y + y, worldPos.z + z);
            }

            public void SetBlock(int x, int y, int z, Block block, bool onlyIfEmpty = false)
            {
                if (InRangeX(x) && InRangeY(y) && InRangeZ(z))
                {
                    // With onlyIfEmpty an occupied cell is left as it is, yet update is still set,
                    // so the chunk rebuilds either way.
                    if (onlyIfEmpty)
                    {
                        if (blocks[x, y, z] == null)
                            blocks[x, y, z] = block;

                        update = true;
                    }
                    else
                    {
                        blocks[x, y, z] = block;
                        update = true;
                    }
                }
                else
                    world.SetBlock(worldPos.x + x, worldPos.y + y, worldPos.z + z, block, onlyIfEmpty);
            }

            /// <summary>
            /// Air, water and fire, or any block placed into an air cell, replace the cell
            /// outright. A solid block aimed at grass replaces the grass, and a solid block aimed
            /// at any other solid block lands in the cell above. Each placement raises maxHeight
            /// and the column height so the rebuild reaches the new block.
            /// </summary>
            public void SetBlockFromUser(int x, int y, int z, Block block)
            {
                if (InRangeX(x) && InRangeY(y) && InRangeZ(z))
                {
                    if (((block as BlockAir) != null) || ((block as BlockWater) != null) || ((blocks[x, y, z] as BlockAir) != null) || ((block as BlockFire) != null))
                    {
                        // Fire overwrites the old block without calling its OnDestroy. Every other
                        // replacement lets the old block run OnDestroy first.
                        if (blocks[x, y, z] != null && ((block as BlockFire) == null))
                        {
                            blocks[x, y, z].OnDestroy();
                            blocks[x, y, z] = null;
                        }

                        blocks[x, y, z] = block;

                        if (y > maxHeight)
                            maxHeight = y;

                        if (y > BlockHeights[x, z])
                            BlockHeights[x, z] = y;
                    }
                    else if (((block as BlockAir) == null) && ((block as BlockWater) == null))
                    {
                        if (blocks[x, y, z] != null && ((blocks[x, y, z] as BlockAir) == null) && ((blocks[x, y, z] as BlockWater) == null))
                        {
                            if (blocks[x, y, z] != null && blocks[x, y, z].IsGrass())
                            {
                                blocks[x, y, z].OnDestroy();
                                blocks[x, y, z] = null;
                                blocks[x, y, z] = block;

                                if (y > maxHeight)
                                    maxHeight = y;

                                if (y > BlockHeights[x, z])
                                    BlockHeights[x, z] = y;
                            }
                            else if (InRangeY(y + 1))
                            {
                                // Example: placing stone at y 5 on a non-grass solid block writes
                                // it at y 6, overwriting that cell without OnDestroy. At the top
                                // row, y 69, nothing is placed.
                                blocks[x, y + 1, z] = block;

                                if (y + 1 > maxHeight)
                                    maxHeight = y + 1;

                                if (y + 1 > BlockHeights[x, z])
                                    BlockHeights[x, z] = y + 1;
                            }

                            
                        }
                        else
                        {
                            // Reached when the cell is empty or holds water. Water gets OnDestroy
                            // before it is replaced.
                            if (blocks[x, y, z] != null)
                            {
                                blocks[x, y, z].OnDestroy();
                                blocks[x, y, z] = null;
                            }

                            blocks[x, y, z] = block;

                            if (y > maxHeight)
                                maxHeight = y;

                            if (y > BlockHeights[x, z])
                                BlockHeights[x, z] = y;
                        }
                    }

                    // Set even when the block went to the cell above or nowhere, so the chunk
                    // always rebuilds after a user edit.
                    updateFromUser = true;

                }
                else
                    world.SetBlockFromUser(worldPos.x + x, worldPos.y + y, worldPos.z + z, block);
            }
            #endregion

            void UpdateChunkFromUser()
            {
                // A rebuild coroutine still running scanned the blocks before this edit; it is
                // stopped so it cannot overwrite the meshes built here.
                if (updateRoutine != null)
                    StopCoroutine(updateRoutine);

                if (maxHeight >= chunkSizeY)
                    maxHeight = chunkSizeY - 1;

                rendered = true;

                MeshData meshData = new MeshData();
                MeshData waterData = new MeshData();
                MeshData transparentData = new MeshData();
                MeshData transparentNoWalkData = new MeshData();

                bool hasWater = false;
                bool hasTransparency = false;
                bool hasNoWalkTransparency = false;

                // Every non-null block up to its column height appends its faces to one of four
                // buffers: water, transparent and collidable, transparent and not collidable, or
                // opaque.
                for (int x = 0; x < chunkSizeX; x++)
                {
                    for (int z = 0; z < chunkSizeZ; z++)
                    {
                        int columnHeight = BlockHeights[x, z];
                        // Clamps a column height of 70 or more to 69 so the y loop stays inside
                        // the array.
                        if (columnHeight >= chunkSizeY)
                            columnHeight = chunkSizeY - 1;

                        for (int y = 0; y <= columnHeight; y++)
                        {
                            if (blocks[x, y, z] == null)
                                continue;

                            if (blocks[x, y, z].IsWater())
                            {
                                // BlockData returns the buffer it was given with this block's
                                // geometry added, so the result is stored back.
                                waterData = blocks[x, y, z].BlockData(this, x, y, z, waterData);
                                hasWater = true;
                            }
                            else if (blocks[x, y, z].IsTransparent())
                            {
                                if (blocks[x, y, z].ShouldCollide())
                                {
                                    transparentData = blocks[x, y, z].BlockData(this, x, y, z, transparentData);
                                    hasTransparency = true;
                                    hadTransparency = true;
                                }
                                else
                                {
                                    transparentNoWalkData = blocks[x, y, z].BlockData(this, x, y, z, transparentNoWalkData);
                                    hasNoWalkTransparency = true;
                                    hadNoWalkTransparency = true;
                                }
                            }
                            else
                            {
                                meshData = blocks[x, y, z].BlockData(this, x, y, z, meshData);
                            }
                        }
                    }
                }
                // The opaque pass also receives the transparent collider data, so collidable
                // transparent blocks end up in the main collider.
                RenderMesh(meshData, transparentData, hasTransparency);

                // Water is redrawn on every rebuild, so the old water mesh is cleared once the
                // last water block is gone.
                RenderWater(waterData);

                if (hasTransparency)
                {
                    RenderTransparency(transparentData);
                }
                else if (hadTransparency)
                {
                    RenderTransparency(transparentData);
                    hadTransparency = false;
                }

                if (hasNoWalkTransparency)
                {
                    RenderNoWalkTransparency(transparentNoWalkData);
                }
                else if (hadNoWalkTransparency)
                {
                    hadNoWalkTransparency = false;
                    RenderNoWalkTransparency(transparentNoWalkData);
                }

            }

            void UpdateChunk()
            {
                // Starts a new rebuild. The handle is overwritten, so a user edit can stop only
                // the latest coroutine.
                updateRoutine = StartCoroutine(UpdateChunkRoutine());
            }

            /// <summary>
            /// Runs the same scan as UpdateChunkFromUser, but spread over frames. The blocks array
            /// is read live, so edits made while it runs may or may not be included.
            /// </summary>
            IEnumerator UpdateChunkRoutine()
            {
                if (maxHeight >= chunkSizeY)
                    maxHeight = chunkSizeY - 1;

                rendered = true;

                MeshData meshData = new MeshData();
                MeshData waterData = new MeshData();
                MeshData transparentData = new MeshData();
                MeshData transparentNoWalkData = new MeshData();

                bool hasWater = false;
                bool hasTransparency = false;
                bool hasNoWalkTransparency = false;

                int count = 0;

                for (int x = 0; x < chunkSizeX; x++)
                {
                    for (int z = 0; z < chunkSizeZ; z++)
                    {
                        int columnHeight = BlockHeights[x, z];
                        for (int y = 0; y <= columnHeight; y++)
                        {
                            if (blocks[x, y, z] == null)
                                continue;

                            if (blocks[x, y, z].IsWater())
                            {
                                waterData = blocks[x, y, z].BlockData(this, x, y, z, waterData);
                                hasWater = true;
                            }
                            else if (blocks[x, y, z].IsTransparent())
                            {
                                if (blocks[x, y, z].ShouldCollide())
                                {
                                    transparentData = blocks[x, y, z].BlockData(this, x, y, z, transparentData);
                                    hasTransparency = true;
                                    hadTransparency = true;
                                }
                                else
                                {
                                    transparentNoWalkData = blocks[x, y, z].BlockData(this, x, y, z, transparentNoWalkData);
                                    hasNoWalkTransparency = true;
                                    hadNoWalkTransparency = true;
                                }
                            } 
                            else
                            {
                                meshData = blocks[x, y, z].BlockData(this, x, y, z, meshData);
                            }

                            // Only non-null blocks count toward the per-frame budget; empty cells
                            // cost nothing.
                            if (++count >= blocksPerFrame)
                            {
                                yield return new WaitForEndOfFrame();
                                count = 0;
                            }
                        }
                    }
                }
                // The meshes are swapped only after the whole scan, so the chunk keeps showing its
                // previous meshes while the coroutine runs.
                RenderMesh(meshData, transparentData, hasTransparency);

                RenderWater(waterData);

                if (hasTransparency)
                {
                    RenderTransparency(transparentData);
                }
                else if (hadTransparency)
                {
                    RenderTransparency(transparentData);
                    hadTransparency = false;
                }

                if (hasNoWalkTransparency)
                {
                    RenderNoWalkTransparency(transparentNoWalkData);
                }
                else if (hadNoWalkTransparency)
                {
                    hadNoWalkTransparency = false;
                    RenderNoWalkTransparency(transparentNoWalkData);
                }

                yield return new WaitForEndOfFrame();
            }

            #region Rendering the Chunk
            void RenderMesh(MeshData meshData, MeshData transparentData, bool hasTransparency)
            {
                // The visual mesh is rebuilt in place from the render buffers. The collider gets a
                // separate mesh built from the collider buffers, which may differ from what is
                // drawn.
                filter.mesh.Clear();
                filter.mesh.vertices = meshData.vertices.ToArray();
                filter.mesh.triangles = meshData.triangles.ToArray();
                filter.mesh.uv = meshData.uv.ToArray();
                filter.mesh.RecalculateNormals();

                col.sharedMesh = null;
                Mesh mesh = new Mesh();
                mesh.vertices = meshData.colliderVertices.ToArray();
                mesh.triangles = meshData.colliderTriangles.ToArray();
                mesh.RecalculateNormals();

                col.sharedMesh = mesh;

                if (hasTransparency)
                {
                    Mesh tmesh = new Mesh();
                    tmesh.vertices = transparentData.colliderVertices.ToArray();
                    tmesh.triangles = transparentData.colliderTriangles.ToArray();
                    tmesh.RecalculateNormals();

                    // CombineMeshes merges both meshes into one, so the single MeshCollider covers
                    // opaque and collidable transparent blocks.
                    CombineInstance[] combine = new CombineInstance[2];

                    combine[0].mesh = tmesh;
                    // Each part is brought into the collider's local space, so the transparent
                    // mesh's object offset, if any, survives the merge.
                    // Without a transparent filter the data is in the chunk's own space.
                    combine[0].transform = col.transform.worldToLocalMatrix * (transparentFilter != null ? transparentFilter.transform : filter.transform).localToWorldMatrix;
                    combine[1].mesh = mesh;
                    combine[1].transform = col.transform.worldToLocalMatrix * filter.transform.localToWorldMatrix;

                    Mesh combinedMesh = new Mesh();
                    combinedMesh.CombineMeshes(combine);
                    combinedMesh.RecalculateNormals();
                    col.sharedMesh = combinedMesh;
                }
            }
            
            /// <summary>
            /// Both build paths call this. An empty buffer yields an empty water mesh.
            /// </summary>
            void RenderWater(MeshData meshData)
            {
                if (waterFilter != null)
                {
                    waterFilter.mesh.Clear();
                    waterFilter.mesh.vertices = meshData.vertices.ToArray();
                    waterFilter.mesh.triangles = meshData.triangles.ToArray();
                    waterFilter.mesh.uv = meshData.uv.ToArray();
                    waterFilter.mesh.RecalculateNormals();
                }
            }

            void RenderTransparency(MeshData meshData)
            {
                if (transparentFilter != null)
                {
                    transparentFilter.mesh.Clear();
                    transparentFilter.mesh.vertices = meshData.vertices.ToArray();
                    transparentFilter.mesh.triangles = meshData.triangles.ToArray();
                    transparentFilter.mesh.uv = meshData.uv.ToArray();
                    transparentFilter.mesh.RecalculateNormals();
                }
            }

            
            /// <summary>
            /// Non-walkable transparent blocks get their own collider on tranCol, kept apart from
            /// the main collider. tranCol must be assigned whenever transparentNoWalkFilter is.
            /// </summary>
            void RenderNoWalkTransparency(MeshData meshData)
            {
                if (transparentNoWalkFilter != null)
                {
                    transparentNoWalkFilter.mesh.Clear();
                    transparentNoWalkFilter.mesh.vertices = meshData.vertices.ToArray();
                    transparentNoWalkFilter.mesh.triangles = meshData.triangles.ToArray();
                    transparentNoWalkFilter.mesh.uv = meshData.uv.ToArray();
                    
                    transparentNoWalkFilter.mesh.RecalculateNormals();

                    tranCol.sharedMesh = null;
                    Mesh mesh = new Mesh();
                    mesh.vertices = meshData.colliderVertices.ToArray();
                    mesh.triangles = meshData.colliderTriangles.ToArray();
                    mesh.RecalculateNormals();

                    tranCol.sharedMesh = mesh;
                }
            }
        
            /// <summary>
            /// Clears the changed flag on every non-null block in the whole grid, regardless of
            /// BlockHeights.
            /// </summary>
            public void SetBlocksUnmodified()
            {
                int lengthx = blocks.GetLength(0);
                int lengthy = blocks.GetLength(1);
                int lengthz = blocks.GetLength(2);

                Block block;

                for (int z = 0; z < lengthz; z++)
                {
                    for (int y = 0; y < lengthy; y++)
                    {
                        for (int x = 0; x < lengthx; x++)
                        {
                            block = blocks[x, y, z];

                            if (block == null)
                                continue;

                            block.changed = false;
                        }
                    }
                }
            }
            #endregion
        }
    }
