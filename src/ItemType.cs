/// <summary>
/// The reward kind of a daily-wheel sector (SectorData). CharacterItem has its own nested
/// ItemType {Head, Body, Stick}, which is a different thing.
/// </summary>
public enum ItemType
{
	Ball,
	Gold,
	Cube,
}
