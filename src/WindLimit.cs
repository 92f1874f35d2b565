/// <summary>
/// How strong a stage's wind may be (StageInfo.limitWind).
/// </summary>
public enum WindLimit
{
	None,
	Weak,
	Strong,
}
