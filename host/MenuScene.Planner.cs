using UnityEngine;
using static Parts;

public static partial class MenuScene
{
	/// <summary>The battle planner's parts under its root.</summary>
	static void Planner(GameObject planner, GameObject main)
	{
		Button("Back", planner.transform, Swap(main, planner));
	}
}
