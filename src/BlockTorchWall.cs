/*
 * Makes a see-through, non-colliding block that adds a face toward each neighbour not solid on the
 * shared side, and also places a torch prefab with a point light in the chunk. The constructor
 * stores the player's yaw, snapped to a right angle, in yRot. BlockData uses yRot to turn the
 * torch. The torch object is made once per block instance and destroyed in OnDestroy.
 */
using UnityEngine;
using CydaTec;

[System.Serializable]
public class BlockTorchWall : Block {

	[System.NonSerialized]
	private GameObject wallTorchObject;
	[System.NonSerialized]
	private static GameObject wallTorchPrefab;
	public BlockTorchWall() : base() {
		halfVoxSizeX = .5f;
		halfVoxSizeY = .5f;

		// Worked example: yaw 100 gives round(1.11) = 1, then 90 + 90 = 180, so yRot = 90. Yaw 350
		// gives 4 × 90 + 90 = 450, so yRot = 360. The +90 and -90 cancel, leaving the yaw snapped
		// to the nearest 90 degrees.
		float rot = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
		rot = Mathf.Round(rot/90f) * 90f + 90f;
		
		yRot = (int)(rot - 90);
	}

	public override bool ShouldCollide ()
	{
		return false;
	}
	
    public override bool IsTransparent() {
        return true;
    }

    public override bool IsSolid(Direction direction) {
        return false;
    }

    public override Tile TexturePosition(Direction direction) {
        Tile tile = new Tile();
        switch (direction) {
            case Direction.up:
                tile.x = 0;
                tile.y = 30;
                break;
            case Direction.down:
                tile.x = 1;
                tile.y = 30;
                break;
            case Direction.north:
                tile.x = 2;
                tile.y = 30;
                break;
            case Direction.east:
                tile.x = 3;
                tile.y = 30;
                break;
            case Direction.south:
                tile.x = 4;
                tile.y = 30;
                break;
            case Direction.west:
                tile.x = 5;
                tile.y = 30;
                break;
        }
        return tile;
    }

	/// <summary>
	/// This is a plain serialized field, so the facing is saved and loaded with the block. The
	/// NonSerialized GameObject fields are null again after loading.
	/// </summary>
	int yRot;
	public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData) {
		meshData.useRenderDataForCol = true;
		// A face is added only when the neighbour is missing or not solid toward this block. For
		// example, the top is skipped under a block whose down side is solid.
		if(chunk.GetBlock(x, y + 1, z) == null || !chunk.GetBlock(x, y + 1, z).IsSolid(Block.Direction.down)) {
			meshData = FaceDataUp(chunk, x, y, z, meshData);
		}
		if(chunk.GetBlock(x, y - 1, z) == null || !chunk.GetBlock(x, y - 1, z).IsSolid(Block.Direction.up)) {
			meshData = FaceDataDown(chunk, x, y, z, meshData);
		}
		if(chunk.GetBlock(x, y, z + 1) == null || !chunk.GetBlock(x, y, z + 1).IsSolid(Block.Direction.south)) {
			meshData = FaceDataNorth(chunk, x, y, z, meshData);
		}
		if(chunk.GetBlock(x + 1, y, z) == null || !chunk.GetBlock(x + 1, y, z).IsSolid(Block.Direction.west)) {
			meshData = FaceDataEast(chunk, x, y, z, meshData);
		}
		if(chunk.GetBlock(x, y, z - 1) == null || !chunk.GetBlock(x, y, z - 1).IsSolid(Block.Direction.north)) {
			meshData = FaceDataSouth(chunk, x, y, z, meshData);
		}
		if(chunk.GetBlock(x - 1, y, z) == null || !chunk.GetBlock(x - 1, y, z).IsSolid(Block.Direction.east)) {
			meshData = FaceDataWest(chunk, x, y, z, meshData);
		}
		
		// The torch is spawned on the first mesh build only; later rebuilds find wallTorchObject
		// already set. The prefab is loaded once into the static field and shared by every
		// instance.
		if(wallTorchObject == null){
			if(!wallTorchPrefab) {
				wallTorchPrefab = (GameObject)Resources.Load("Objects/WallTorch");
			}
			wallTorchObject = new GameObject();
			GameObject newTorch = GameObject.Instantiate(wallTorchPrefab);
			newTorch.transform.parent = wallTorchObject.transform;
			newTorch.transform.localPosition = Vector3.zero;
			newTorch.transform.localRotation = Quaternion.Euler(new Vector3(0, yRot, 0));
			Light light = newTorch.AddComponent<Light>();
			light.type = LightType.Point;
			light.intensity = 2;
			light.range = 9;
			wallTorchObject.transform.parent = chunk.transform;
			wallTorchObject.transform.localPosition = new Vector3(x, y, z);
			wallTorchObject.name = "WALL TORCH";
		}
		
		return meshData;
	}
	
	public override void OnDestroy() {
		GameObject.Destroy(wallTorchObject);
		base.OnDestroy();
	}
}
