/// <summary>
/// The skill picked before a stage. A skill button's index is the skill's value
/// (GameManager.SetSkill(int) casts it), and None means no skill is picked.
/// </summary>
public enum Skill
{
	None = -1,
	/// <summary>
	/// Moves the stage's wind one step toward zero.
	/// </summary>
	WeakWind = 0,
}
