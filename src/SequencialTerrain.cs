/*
 * Terrain list that hands out its chunks' prefabs in array order and then wraps around.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Terrain/Sequential Terrain")]
public class SequencialTerrain : TerrainChunkList
{
    public TerrainChunk[] terrainChunks;
    public int currentObject = 0;

    public override GameObject GetNextChunk()
    {
        GameObject gameObject = terrainChunks[currentObject].prefab;
        // With 3 chunks, the index goes 0, 1, 2, 0, so Restarted is true again right after the
        // last prefab.
        currentObject = (currentObject + 1) % terrainChunks.Length;
        return gameObject;
    }

    public override void Restart()
    {
        currentObject = 0;
    }

    public override bool Restarted()
    {
        return currentObject == 0;
    }
}
