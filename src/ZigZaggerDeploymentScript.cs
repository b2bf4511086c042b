/// <summary>
/// Zigzaggers are a column of mini shooters whose x jumps from side to side: they deploy as the
/// mini shooters do, from MiniShooterDeployData.
/// </summary>
public class ZigZaggerDeploymentScript : MiniShooterDeploymentScript {}
