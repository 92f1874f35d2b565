using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 3D 오브젝트로된 UI.
/// </summary>
public class Stage3dUI : MonoBehaviour
{
    /// <summary>
    /// 숫자를 표시 그리는 텍스트.
    /// </summary>
    public Text textStageNumber;

    /// <summary>
    /// 스테이지 번호 삽입.
    /// </summary>
    /// <param name="number">Number.</param>
    public void SetStageNumber(int number)
    {
        // The number is shown exactly as given, with no offset added.
        if (textStageNumber != null)
        {
            textStageNumber.text = number.ToString();
        }
    }

    /// <summary>
    /// 스테이지 번호의 텍스트 오브젝트의 위치를 조정.
    /// </summary>
    /// <param name="position">Position.</param>
    public void SetNumberPosition(Vector3 position)
    {
        if (textStageNumber != null)
        {
            // This sets a world position, not a canvas-relative one.
            textStageNumber.transform.position = position;
        }
    }
}
