/*
 * Contract for handing out terrain chunk objects one at a time and restarting the sequence.
 */
using UnityEngine;
public interface TerrainSequence
{
    GameObject GetNextChunk();
    bool Restarted();
    void Restart();
}
