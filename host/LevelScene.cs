using UnityEngine;

/// <summary>The level scene (build index 1).</summary>
public static class LevelScene
{
	public static void Build()
	{
	}
}
