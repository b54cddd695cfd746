/*
 * A serializable snapshot of a chunk's changed blocks keyed by chunk-local position, or of
 * creatures keyed by their worldPos. Serialization writes and reads it with BinaryFormatter.
 */
using UnityEngine;
using System.Collections.Generic;
using CydaTec;

[System.Serializable]
public class Save {

    public Dictionary<WorldPos, Block> blocks = new Dictionary<WorldPos, Block>();
    public Dictionary<WorldPos, Creature> creatures = new Dictionary<WorldPos, Creature>();
    public Save(CydaTec.Chunk chunk) {
        for (int x = 0; x < Chunk.chunkSizeX; x++) {
            for (int y = 0; y < Chunk.chunkSizeY; y++) {
                for (int z = 0; z < Chunk.chunkSizeZ; z++) {
                    if (chunk.blocks[x, y, z] != null && chunk.blocks[x, y, z].changed) {
                        // Burning blocks are stored as air, so fire is not restored on load.
                        if (chunk.blocks[x, y, z].isFire) {
                            blocks.Add(new WorldPos(x, y, z), new BlockAir());
                        } else {
                            blocks.Add(new WorldPos(x, y, z), chunk.blocks[x, y, z]);
                        }
                    }
                }
            }
        }
    }

	public Save() {
		
	}

	public void SaveCreatures(List<Creature> creatureList) {
		foreach(Creature c in creatureList) {
			// Dictionary.Add throws if two creatures share a worldPos.
			creatures.Add(c.worldPos, c);
		}
	}
	
}
