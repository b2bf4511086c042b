/*
 * Asset pairing a terrain prefab with the chunks linked before and after it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Terrain/TerrainChunk")]
public class TerrainChunk : ScriptableObject
{
    public TerrainChunk connectionsFront;
    public TerrainChunk connectionsBack;
    public GameObject prefab;
}
