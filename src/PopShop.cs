using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop popup: one row per gold and cube pack of Define, with the store's price, bought
/// through UnityIap. A paid pack is granted and saved; a failed purchase shows a message.
/// </summary>
public class PopShop : MonoBehaviour
{
    /// <summary>
    /// Parents of the gold and cube pack rows.
    /// </summary>
    public Transform m_goldList;
    public Transform m_cubeList;
    /// <summary>
    /// Row prefab: a Button with child Texts named "Amount" and "Price".
    /// </summary>
    public GameObject m_row;
    /// <summary>
    /// Purchase result message.
    /// </summary>
    public GameObject m_popMessage;
    public Text m_textMessage;

    private List<Transform> m_rows;

    public void Show()
    {
        // Rows are made on the first opening; prices are read each time, since the store may
        // have finished initialising in between (empty until then).
        if (m_rows == null)
        {
            m_rows = new List<Transform>();
            foreach (ShopProductId pack in Define.SHOP_GOLD_IDS)
            {
                AddRow(pack, false, m_goldList);
            }
            foreach (ShopProductId pack in Define.SHOP_CUBE_IDS)
            {
                AddRow(pack, true, m_cubeList);
            }
        }

        // A row is named after its pack's product id.
        foreach (Transform row in m_rows)
        {
            row.Find("Price").GetComponent<Text>().text = UnityIap.Instance.GetProductPrice(row.name);
        }

        gameObject.SetActive(true);
    }

    void AddRow(ShopProductId pack, bool isCube, Transform parent)
    {
        GameObject row = Instantiate(m_row);
        row.name = pack.productID;
        row.transform.SetParent(parent);
        row.transform.localScale = Vector3.one;
        row.transform.Find("Amount").GetComponent<Text>().text = pack.count.ToString("N0");
        row.GetComponent<Button>().onClick.AddListener(() => Buy(pack, isCube));
        m_rows.Add(row.transform);
    }

    void Buy(ShopProductId pack, bool isCube)
    {
        UnityIap.Instance.BuyProductID(pack.productID,
            payload =>
            {
                // The receipt does not name the pack, so the pack of the tapped row is granted.
                if (isCube)
                {
                    Static.s_cubeCount += pack.count;
                }
                else
                {
                    Static.s_goldCount += pack.count;
                }
                Static.SaveUserData();

                if (TitleUI.Instance != null)
                {
                    TitleUI.Instance.SetGoldText();
                    TitleUI.Instance.SetGotchaBtn();
                }
                if (StageManager.Instance != null && StageManager.Instance.ui.goldText)
                {
                    StageManager.Instance.ui.goldText.text = Static.s_goldCount.ToString("N0");
                }
                ShowMessage("Purchase complete.");
            },
            () =>
            {
                ShowMessage("Purchase failed.");
            });
    }

    void ShowMessage(string message)
    {
        m_textMessage.text = message;
        m_popMessage.SetActive(true);
    }
}
