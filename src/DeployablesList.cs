/*
 * Asset holding the array of deployable entries on offer.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Deployable collections/Deployable list")]
public class DeployablesList : ScriptableObject
{
    public DeployableElement[] deployablesAvailable;
}
