/*
 * Empty base type for the data that deploy scripts accept in LoadData and cast to their own data
 * class.
 */
using UnityEngine;

public class DeployableDefenceScriptableObject : DefenceScriptableObject
{
}
