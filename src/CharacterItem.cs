/*
 * Handles one toggle in the character item list. When the toggle is on, it stores the chosen head,
 * body or stick index in Static and sends the matching mesh to both CharacterDummy and
 * CharacterStageDummy. It then shows the enchant button unless the owned item is at level 10, and
 * saves user data. When the toggle is off, it only hides the enchant button. Choosing a body also
 * stores that body's height offset, which both dummies use to raise the body and the head.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterItem : MonoBehaviour
{
    public string m_itemName = string.Empty;
    public ItemType m_itemType;
    /// <summary>
    /// Height offset for body items. A value of -100 means none, and both dummies then leave the
    /// body and head where they are.
    /// </summary>
    public float m_bodyPosY = -100;

    public int m_itemIndex;

    public enum ItemType
    {
        Head,
        Body,
        Stick
    }

    // 아이템 선택.
    public void OnSetItem()
    {
        // An off toggle only hides its enchant button and returns, so only the newly selected item
        // changes the character.
        if (!GetComponent<Toggle>().isOn)
        {
            GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
            return;
        }

        // HEAD - 머리.
        if (m_itemType == ItemType.Head)
        {
            Static.s_headIndex = m_itemIndex;
            CharacterDummy.Instance.SetHeadMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetHeadMesh(m_itemIndex);
            HeadImage.Instance.SetImage(m_itemIndex);

            // The enchant button follows the owned item's level: hidden at 10, shown otherwise. If
            // the index is not among the owned heads, the button is left as it was.
            int found = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
            if (found >= 0)
            {
                if (Static.s_itemHead[found].m_level == 10)
                {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
                }
                else
                {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(true);
                }
            }

            if (PopCharacter.Instance != null)
            {
                PopCharacter.Instance.m_textHeadName.text = m_itemName;
            }
        }
        // BODY - 몸.
        else if (m_itemType == ItemType.Body)
        {
            // The offset is stored even when it is -100, so the dummies' Start methods later see
            // no offset and leave positions alone.
            Static.s_curCharacterPosY = m_bodyPosY;

            Static.s_bodyIndex = m_itemIndex;
            CharacterDummy.Instance.SetBodyMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetBodyMesh(m_itemIndex);

            if (m_bodyPosY != -100)
            {
                CharacterDummy.Instance.SetBodyPos(m_bodyPosY);
                // Only CharacterDummy's head gets the punch tween; the stage dummy's head is moved
                // without one.
                CharacterDummy.Instance.SetHeadPos(m_bodyPosY, true);
            }

            if (m_bodyPosY != -100)
            {
                CharacterStageDummy.Instance.SetBodyPos(m_bodyPosY);
                CharacterStageDummy.Instance.SetHeadPos(m_bodyPosY, false);
            }

            int foundBody = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
            if (foundBody >= 0)
            {
                if (Static.s_itemBody[foundBody].m_level == 10)
                {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
                }
                else
                {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(true);
                }
            }

            if (PopCharacter.Instance != null)
            {
                PopCharacter.Instance.m_textBodyName.text = m_itemName;
            }
        }
        // STICK - 유물.
        else if (m_itemType == ItemType.Stick)
        {
            Static.s_stickIndex = m_itemIndex;

            int foundStick = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            if (foundStick >= 0)
            {
                if (Static.s_itemStick[foundStick].m_level == 10)
                {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
                }
                else
                {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(true);
                }
            }

            CharacterDummy.Instance.SetStickMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetStickMesh(m_itemIndex);
        }

        if (PopCharacter.Instance != null)
        {
            PopCharacter.Instance.SetTotalLineText();
        }

        // Saving after every selection keeps the indices and offset stored in Static across
        // sessions.
        Static.SaveUserData();
    }
}
