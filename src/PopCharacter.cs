using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The character popup: names of the equipped head and body, the total level of the equipped
/// items, and the enchant popup that raises an owned item's level for gold.
/// </summary>
public class PopCharacter : MonoBehaviour
{
    public static PopCharacter Instance;

    public Text m_textHeadName;
    public Text m_textBodyName;
    public Text m_textTotalLine;

    /// <summary>
    /// Enchant popup: its price text and the button that pays it.
    /// </summary>
    public GameObject m_popEnchant;
    public Text m_textEnchantPrice;
    public Button m_btnEnchantOk;
    /// <summary>
    /// Enchanting level n to n + 1 costs n times this much gold.
    /// </summary>
    public int m_enchantPrice = 100;

    const int MAX_LEVEL = 10;

    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// On opening, each item row shows its owned level (0, not owned, locks the row) and the
    /// equipped items show selected (their toggles' events set the enchant buttons), the equipped
    /// head and body show their names, and the total level is shown.
    /// </summary>
    void OnEnable()
    {
        int[] equipped = { Static.s_headIndex, Static.s_bodyIndex, Static.s_stickIndex };
        foreach (CharacterItem character in GetComponentsInChildren<CharacterItem>(true))
        {
            List<ItemLevelInfo> items = ItemsOf(character.m_itemType);
            character.GetComponent<ItemData>().SetLevel(LevelOf(items, character.m_itemIndex));
            character.GetComponent<Toggle>().isOn = character.m_itemIndex == equipped[(int)character.m_itemType];

            if (character.m_itemType == CharacterItem.ItemType.Head && character.m_itemIndex == Static.s_headIndex)
            {
                m_textHeadName.text = character.m_itemName;
            }
            else if (character.m_itemType == CharacterItem.ItemType.Body && character.m_itemIndex == Static.s_bodyIndex)
            {
                m_textBodyName.text = character.m_itemName;
            }
        }
        SetTotalLineText();
    }

    /// <summary>
    /// plusLine of the match scenes: the equipped head, body and stick levels summed; an item
    /// missing from the owned lists adds 0.
    /// </summary>
    public void SetTotalLineText()
    {
        int total = LevelOf(Static.s_itemHead, Static.s_headIndex)
            + LevelOf(Static.s_itemBody, Static.s_bodyIndex)
            + LevelOf(Static.s_itemStick, Static.s_stickIndex);
        m_textTotalLine.text = "+" + total;
    }

    /// <summary>
    /// Opens the enchant popup for the item row (a CharacterItem with ItemData). An item not owned,
    /// or already at level 10, opens nothing.
    /// </summary>
    public void OnShowEnchantPop(Transform item)
    {
        CharacterItem character = item.GetComponent<CharacterItem>();
        ItemData itemData = item.GetComponent<ItemData>();
        ItemLevelInfo info = ItemsOf(character.m_itemType).Find(x => x.m_index == character.m_itemIndex);
        if (info == null || info.m_level >= MAX_LEVEL)
        {
            return;
        }

        int price = info.m_level * m_enchantPrice;
        m_textEnchantPrice.text = price.ToString("N0");
        m_popEnchant.SetActive(true);

        // Listeners are replaced so one tap enchants only the item shown.
        m_btnEnchantOk.onClick.RemoveAllListeners();
        m_btnEnchantOk.onClick.AddListener(() =>
        {
            m_popEnchant.SetActive(false);

            // Too little gold opens the shop, as the theme popup does.
            if (Static.s_goldCount < price)
            {
                if (TitleUI.Instance != null)
                {
                    TitleUI.Instance.m_btnShop.onClick.Invoke();
                }
                return;
            }

            Static.s_goldCount -= price;
            info.m_level++;
            Static.SaveUserData();

            itemData.SetLevel(info.m_level);
            // The enchant button shows only below level 10.
            if (info.m_level >= MAX_LEVEL)
            {
                itemData.m_btnEnchant.gameObject.SetActive(false);
            }
            SetTotalLineText();
            if (TitleUI.Instance != null)
            {
                TitleUI.Instance.SetGoldText();
            }
        });
    }

    static List<ItemLevelInfo> ItemsOf(CharacterItem.ItemType type)
    {
        if (type == CharacterItem.ItemType.Head)
        {
            return Static.s_itemHead;
        }
        if (type == CharacterItem.ItemType.Body)
        {
            return Static.s_itemBody;
        }
        return Static.s_itemStick;
    }

    static int LevelOf(List<ItemLevelInfo> items, int index)
    {
        int found = items.FindIndex(x => x.m_index == index);
        return found >= 0 ? items[found].m_level : 0;
    }
}
