/*
 * Slides an area sideways toward a target X, easing there with Lerp in Update. The target is
 * either a slot index measured from the start position or one step from the current position.
 * AddAreaPosition follows a drag offset directly, and Cancel resumes easing back to the stored
 * target.
 */
using UnityEngine;

public class ThemeArea : MonoBehaviour
{
    public float moveSensitive = 1f;
    public float dragSensitive = 1f;
    public float moveSpace = 69f;

    private bool isMove = false;
    private Vector3 startPosition = Vector3.zero;
    private Vector3 areaPosition = Vector3.zero;

    private void Start()
    {
        startPosition = transform.position;
    }

    private void Update()
    {
        if(isMove)
        {
            // Lerp by deltaTime times moveSensitive covers a fraction of the remaining gap each
            // frame. The area therefore approaches the target without landing on it exactly, and
            // isMove stays true.
            transform.position = Vector3.Lerp(transform.position, areaPosition, Time.deltaTime * moveSensitive);
        }
    }

    public void SetAreaPosition(int index)
    {
        // Slot indices count to the left: index 2 with moveSpace 69 targets startPosition.x minus
        // 138.
        areaPosition.x = startPosition.x - index * moveSpace;
        areaPosition.y = startPosition.y;
        areaPosition.z = startPosition.z;
        isMove = true;
    }

    public void SetAreaPosition (bool isPrev)
    {
        areaPosition.x = transform.position.x + (!isPrev ? moveSpace : -moveSpace) * dragSensitive;
        areaPosition.y = transform.position.y;
        areaPosition.z = transform.position.z;
        isMove = true;
    }

    public void AddAreaPosition(float position)
    {
        isMove = false;
        transform.position = areaPosition + Vector3.right * position;
    }
 
    public void Cancel()
    {
        isMove = true;
    }
}
