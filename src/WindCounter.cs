using UnityEngine;

public class WindCounter : MonoBehaviour
{
    public GameObject[] windLeftObject;
    public GameObject[] windRightObject;
    public float betweenSpace = 0.5f; // 윈드 이미지 간격.

    public float windInterval = 1f;

    bool isLeft;

    // Update is called once per frame
    void Update()
    {
        // World rotation is reset every frame so the icons stay upright even when the parent
        // turns.
        transform.rotation = Quaternion.identity;
    }
    public void SetWind(float wind)
    {
        isLeft = wind < 0;

        // Each full windInterval adds one icon. For example, wind -2.7 with interval 1 gives 2
        // icons on the left.
        int count = (int)(Mathf.Abs(wind) / windInterval);

        if (count != 0)
        {
            // The other direction's icons are hidden, so only the current side shows.
            GameObject[] otherSide = isLeft ? windRightObject : windLeftObject;
            for (int i = 0; otherSide != null && i < otherSide.Length; i++)
            {
                otherSide[i].gameObject.SetActive(false);
            }

            if (isLeft)
            {
                if (windLeftObject != null)
                {
                    for (int i = 0; i < windLeftObject.Length; i++)
                    {
                        if (i < count)
                        {
                            windLeftObject[i].gameObject.SetActive(true);
                            // The icons shown are centred on the object. With count 3 and spacing
                            // 0.5 they sit at -0.5, 0 and 0.5. A count larger than the array shows
                            // every icon, centred as they are.
                            windLeftObject[i].transform.localPosition = new Vector3(betweenSpace * i - ((Mathf.Min(count, windLeftObject.Length) - 1) * betweenSpace / 2f), 0, 0);
                        }
                        else
                        {
                            windLeftObject[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                if (windRightObject != null)
                {
                    for (int i = 0; i < windRightObject.Length; i++)
                    {
                        if (i < count)
                        {
                            windRightObject[i].gameObject.SetActive(true);
                            windRightObject[i].transform.localPosition = new Vector3(betweenSpace * i - ((Mathf.Min(count, windRightObject.Length) - 1) * betweenSpace / 2f), 0, 0);
                        }
                        else
                        {
                            windRightObject[i].gameObject.SetActive(false);
                        }
                    }
                }
            }

            gameObject.SetActive(true);
        }
        else
        {
            // When the wind is weaker than one interval, no icon shows and the whole counter is
            // hidden.
            gameObject.SetActive(false);
        }
    }
}
