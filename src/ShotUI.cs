using UnityEngine;

public class ShotUI : MonoBehaviour
{
    /// <summary>
    /// 발사 시작 이펙트.
    /// </summary>
    public GameObject beginObject;
    /// <summary>
    /// 발사 할 수 없는 곳에서 드레그를 끝냈을 때 이펙트.
    /// </summary>
    public GameObject cancelObject;
    /// <summary>
    /// 실제 발사후 끝나는 지점에 이펙트.
    /// </summary>
    public GameObject endObject;
    /// <summary>
    /// UGUI의 캔버스.
    /// </summary>
    public RectTransform canvas;

    /// <summary>
    /// 시작 지점 이펙트 나타내기.
    /// </summary>
    /// <param name="position">위치.</param>
    public void BeginEffect(Vector3 position)
    {
        CloneObject(beginObject, position);
    }

    /// <summary>
    /// 끝나는 지점 이펙트 나타내기.
    /// </summary>
    /// <param name="position">위치.</param>
    public void EndEffect(Vector3 position)
    {
        CloneObject(endObject, position);
    }

    /// <summary>
    /// 취소 이펙트 나타내기.
    /// </summary>
    /// <param name="position">위치.</param>
    public void CancelEffect(Vector3 position)
    {
        CloneObject(cancelObject, position);
    }

    /// <summary>
    /// 게임 오브젝트를 생성.
    /// </summary>
    /// <param name="prefab">Prefab.</param>
    /// <param name="position">Position.</param>
    private void CloneObject(GameObject prefab, Vector3 position)
    {
        if (prefab != null)
        {
            GameObject gObject = Instantiate(prefab);
            // Parenting under this object places the effect on the UI canvas.
            gObject.transform.SetParent(transform);
            RectTransform rectTransform = gObject.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                // The scale is reset because reparenting under a scaled canvas would otherwise
                // shrink or grow the clone.
                rectTransform.localScale = Vector3.one;
                rectTransform.anchoredPosition = ConvertPosition(position);
            }
            else
            {
                // Non-UI prefabs take the world position as a local position unchanged.
                gObject.transform.localPosition = position;
            }
        }
    }

    /// <summary>
    /// 월드 좌표를 캔버스 좌표로 변환.
    /// </summary>
    /// <returns>The position.</returns>
    /// <param name="position">Position.</param>
    private Vector2 ConvertPosition(Vector3 position)
    {
        // Viewport coordinates run 0 to 1 across the screen.
        Vector2 returnPosition = Camera.main.WorldToViewportPoint(position);
        if (canvas != null)
        {
            // Scaling by canvas size then subtracting the pivot offset gives anchored coordinates;
            // on a 1080x1920 canvas with a centre pivot, viewport (0.5, 0.5) becomes (0, 0).
            returnPosition.x = returnPosition.x * canvas.sizeDelta.x;
            returnPosition.y = returnPosition.y * canvas.sizeDelta.y;
            returnPosition.x -= canvas.sizeDelta.x * canvas.pivot.x;
            returnPosition.y -= canvas.sizeDelta.y * canvas.pivot.y;
        }
        return returnPosition;
    }
}
