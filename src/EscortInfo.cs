/*
 * Editor-creatable escort data asset adding no fields to DefenceScriptableObject.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Cruiser escort info")]
public class EscortInfo : DefenceScriptableObject
{
}
