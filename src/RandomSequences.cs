/*
 * Terrain list that plays its child lists in random order without repeats. It picks an unused
 * child, restarts it and draws chunks from it until the child reports Restarted, then picks
 * another. When all children are used, the pool is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Terrain/Random terrain sequences")]
public class RandomSequences : TerrainChunkList
{
    public TerrainChunkList[] list;

    List<int> elements;
    int currentObject = -1;

    public override GameObject GetNextChunk()
    {
        if (elements == null || elements.Count == 0)
        {
            if (currentObject == -1) {
                elements = new List<int>();
                for (int i = 0; i < list.Length; i++)
                {
                    elements.Add(i);
                }
                currentObject = -1;
            }
        }

        if (currentObject == -1)
        {
            // Scales Random.value to a position from 0 to Count-1 and rounds it. For example, 0.7
            // with three left gives position 1. The chosen index then leaves the pool.
            currentObject = elements[Mathf.RoundToInt(Random.value * (elements.Count - 1))];
            elements.Remove(currentObject);
            list[currentObject].Restart();
        }


        GameObject gameObject = list[currentObject].GetNextChunk();
        if (list[currentObject].Restarted())
        {
            currentObject = -1;
        }

        return gameObject;
    }

    public override bool Restarted()
    {
        // True only between passes, before a child is picked, which lets this list be nested
        // inside another.
        return (elements == null || elements.Count == 0) && currentObject == -1;
    }

    public override void Restart()
    {
        currentObject = -1;
        elements = null;
    }

}
