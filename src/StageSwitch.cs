using UnityEngine;

/// <summary>
/// Part of the stage screen that belongs to the normal and hard stages (StageUI.stageSceneSwitcher,
/// stageToMain): StageManager hides it in the infinite mode.
/// </summary>
public class StageSwitch : MonoBehaviour
{
    public void SetMode(bool isInfinite)
    {
        gameObject.SetActive(!isInfinite);
    }
}
