/// <summary>
/// Three plain values: a radius, a spawn-point distance and a battery count.
/// </summary>
public struct PlanetDifficultyParameters
{
	public float radius;
	public float spawnPointDist;
	public int numBatteries;
}
