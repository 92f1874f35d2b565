/*
 * Chooses a grade for a ranked player, either as a sprite on an Image or as an instantiated
 * prefab; both methods use the same thresholds. Ranks 1 to 10 are graded by rank, higher ranks by
 * percent. A rank of 0, or no matching threshold, falls back to the last grade.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradeImages : DGSingleton<GradeImages> 
{
	public Sprite[] m_images;

	/// <summary>
	/// Only 1, 4 and 10 can match, because this table is used only for ranks up to 10. For example,
	/// rank 3 picks index 1.
	/// </summary>
	private int[] m_gradeForRank = new int[]{ 1, 4, 10, 50, 150, 300, 500, 700, 1100 };
	/// <summary>
	/// Percent grades start at slot 3 of m_images. For example, percent 25 first fits 30 at index
	/// 3, giving m_images[6]. A percent above 98 matches nothing.
	/// </summary>
	private int[] m_gradeForPercent = new int[]{ 1, 3, 10, 30, 60, 98 };

	public void SetImage(Image image, int rank, int percent)
	{
		bool isSet = false;
		if (rank != 0)
		{
			if (rank <= 10)
			{
				for (int i = 0; i < m_gradeForRank.Length; i++)
				{
					if (m_gradeForRank[i] >= rank)
					{
						image.sprite = m_images[i];
						isSet = true;
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < m_gradeForPercent.Length; i++)
				{
					if (m_gradeForPercent[i] >= percent)
					{
						image.sprite = m_images[i + 3];
						isSet = true;
						break;
					}
				}
			}
		}

		if (isSet == false)
		{
			if (m_images != null && m_images.Length > 0)
			{
				image.sprite = m_images[m_images.Length - 1];
			}
		}
	}



	/// <summary>
	/// Clears the parent first, then loads Prefab/Grade_NN, where NN is index + 1 for rank grades,
	/// index + 4 for percent grades, and 10 when nothing matched. The result is scaled on x and y
	/// by scale and sized 70 by 70.
	/// </summary>
	public void SetPrefab(Transform parent, int rank, int percent, float scale)
	{
		bool isSet = false;
		if (parent.childCount > 0)
		{
			for (int i = parent.childCount - 1; i >= 0; i--)
			{
				Destroy(parent.GetChild(i).gameObject);
			}
		}


		GameObject prefab = null;

		if (rank != 0)
		{
			if (rank <= 10)
			{
				for (int i = 0; i < m_gradeForRank.Length; i++)
				{
					if (m_gradeForRank[i] >= rank)
					{
						prefab = Resources.Load(string.Format("Prefab/Grade_{0:00}", (i + 1))) as GameObject;

						isSet = true;
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < m_gradeForPercent.Length; i++)
				{
					if (m_gradeForPercent[i] >= percent)
					{
						prefab = Resources.Load(string.Format("Prefab/Grade_{0:00}", (i + 4))) as GameObject;

						isSet = true;
						break;
					}
				}
			}
		}

		if (isSet == false)
		{
			prefab = Resources.Load(string.Format("Prefab/Grade_{0:00}", 10)) as GameObject; // NONE
		}
		GameObject newRank = GameObject.Instantiate(prefab);

		newRank.transform.SetParent(parent);

		newRank.transform.localScale = new Vector3(scale, scale, 1);

		newRank.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		newRank.GetComponent<RectTransform>().sizeDelta = new Vector2(70, 70);

	}
}
