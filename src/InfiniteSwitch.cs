using UnityEngine;

/// <summary>
/// Part of the stage screen that belongs to the infinite mode (StageUI.sceneSwitcher,
/// infiniteToMain): StageManager shows it only in that mode.
/// </summary>
public class InfiniteSwitch : MonoBehaviour
{
    public void SetMode(bool isInfinite)
    {
        gameObject.SetActive(isInfinite);
    }
}
