/*
 * Editor-creatable defence data asset that adds nothing to DefenceScriptableObject.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Cruiser info")]
public class CruiserInfo : DefenceScriptableObject
{
}
