/*
 * Base asset for chunk sources that hand out prefabs and can restart.
 */
using UnityEngine;


public abstract class TerrainChunkList : ScriptableObject, TerrainSequence
{
    public abstract GameObject GetNextChunk();
    public abstract void Restart();
    public abstract bool Restarted();
}
