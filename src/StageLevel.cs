/// <summary>
/// The difficulty of a stage (StageInfo.stageLevel).
/// </summary>
public enum StageLevel
{
	Easy,
	Normal,
	Hard,
}
