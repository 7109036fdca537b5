/// <summary>
/// The first four values are the four priced power-ups that GameSettings and the missions loop over.
/// </summary>
public enum PowerupType
{
	CardboardBox,
	CatNip,
	Magnet,
	CatDefenseSystem
}
