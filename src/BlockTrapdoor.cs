/*
 * A flammable block that is not solid and does not collide, and that shows a trapdoor prefab. The
 * prefab is spawned the first time FaceDataUp runs for the block and is destroyed along with it.
 */
using UnityEngine;
using CydaTec;

[System.Serializable]
public class BlockTrapdoor : Block {

	int yRot;
	[System.NonSerialized]
	private GameObject doorObject;
	[System.NonSerialized]
	private static GameObject doorPrefab;

	public BlockTrapdoor() : base() {
		halfVoxSizeX = .5f;

		float rot = AVFirstPersonController.Instance.transform.localRotation.eulerAngles.y;
		// The yaw is snapped to the nearest 90 degrees and then offset by -90. Yaw 100 gives 90
		// and yRot 0; yaw 10 gives 0 and yRot -90.
		rot = Mathf.Round(rot/90f) * 90f;

		yRot = (int)(rot - 90);
	}


	public override bool IsSolid(Direction direction) {
		return false;
	}

	public override bool IsTransparent() {
		return true;
	}

	public override bool ShouldCollide() {
		return false;
	}

	public override bool IsFlammable() {
		return true;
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

	public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
		// Spawned once per instance; the static prefab is loaded on first use and shared by all
		// trapdoors.
		if(doorObject == null) {
			if(!doorPrefab) {
				doorPrefab = (GameObject)Resources.Load("Objects/Trapdoor");
			}
			doorObject = new GameObject();
			GameObject newTrapdoor = GameObject.Instantiate(doorPrefab);
			newTrapdoor.transform.parent = doorObject.transform;
			newTrapdoor.transform.localPosition = Vector3.zero;
			// Adds a fixed 90-degree turn about z on top of the snapped yaw.
			newTrapdoor.transform.localRotation = Quaternion.Euler(new Vector3(0,yRot, 90));
			
			doorObject.transform.parent = chunk.transform;
			doorObject.transform.localPosition = new Vector3(x, y, z);
			doorObject.name = "DOOR";
		}
        return base.FaceDataUp(chunk, x, y, z, meshData);
    }

	public override void OnDestroy() {
		GameObject.Destroy(doorObject);
		base.OnDestroy();
	}
}
