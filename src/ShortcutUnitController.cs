using UnityEngine;

/// <summary>
/// A unit shortcut in the defender's panel; GameController only holds the list of them.
/// </summary>
public class ShortcutUnitController : MonoBehaviour
{
}
