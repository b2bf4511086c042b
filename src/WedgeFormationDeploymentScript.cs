/// <summary>
/// A wedge is an airplane formation whose prefab lays its slots out as a wedge: it deploys as the
/// diamond does, from DiamondFormationAirplaneDeployData.
/// </summary>
public class WedgeFormationDeploymentScript : DiamondFormationAirplaneDeployScript {}
