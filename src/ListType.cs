/// <summary>
/// The reward kind of a gift-wheel entry.
/// </summary>
public enum ListType
{
	Ball,
	Gold,
	Cube,
}
