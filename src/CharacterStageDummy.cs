/*
 * A second character model with the same setters as CharacterDummy. Its Start applies the saved
 * indices and body offset from Static, and CharacterItem updates it together with CharacterDummy.
 * Its mesh setters read CharacterManager's lists directly, so those lists must exist, and the
 * index is checked only against each list's count.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 물고기 더미 (임시)
/// </summary>
public class CharacterStageDummy : MonoBehaviour
{
    public static CharacterStageDummy Instance;

    public MeshFilter m_stick;
    public MeshFilter m_head;
    public MeshFilter m_body;
    public List<MeshFilter> m_bodyParts;
    /// <summary>
    /// Base local Y of the head's parent, to which SetHeadPos adds the body offset.
    /// </summary>
    float m_originHeadPosY = 0.57f;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // A duplicate destroys itself, so Instance stays on the first copy.
            Destroy(gameObject);
            return;
        }
    }

    void Start()
    {
        SetBodyMesh(Static.s_bodyIndex);
        SetHeadMesh(Static.s_headIndex);
        SetStickMesh(Static.s_stickIndex);

        // -100 means the body has no offset, as CharacterItem treats it: the dummy stays put.
        if (Static.s_curCharacterPosY != -100)
        {
            SetBodyPos(Static.s_curCharacterPosY);
            SetHeadPos(Static.s_curCharacterPosY, false);
        }
    }

    public void SetBodyMesh(int index)
    {
        if (m_body)
        {
            if (CharacterManager.Instance.m_bodies.Count > index)
            {
                m_body.mesh = CharacterManager.Instance.m_bodies[index];
            }

            if (CharacterManager.Instance.m_bodiesParts.Count > index)
            {
                for (int i = 0; i < m_bodyParts.Count; i++)
                {
                    // Part meshes are assigned by position, so m_bodyParts must follow the order
                    // of the part lists.
                    m_bodyParts[i].mesh = CharacterManager.Instance.m_bodiesParts[index][i];
                }
            }
        }

    }

    public void SetHeadMesh(int index)
    {
        if (m_head && CharacterManager.Instance.m_heads.Count > index)
        {
            m_head.mesh = CharacterManager.Instance.m_heads[index];
        }
    }

    public void SetStickMesh(int index)
    {
        if (m_stick && CharacterManager.Instance.m_sticks.Count > index)
        {
            m_stick.mesh = CharacterManager.Instance.m_sticks[index];
        }
    }

    // Pos Y
    public void SetBodyPos(float posY)
    {
        if (m_body)
        {
            Vector3 pos = m_body.transform.parent.localPosition;
            m_body.transform.parent.localPosition = new Vector3(pos.x, posY, pos.z);
        }
    }

    public void SetStickPos(float posY)
    {
        if (m_stick)
        {
            Vector3 pos = m_stick.transform.parent.localPosition;
            m_stick.transform.parent.localPosition = new Vector3(pos.x, posY, pos.z);
        }
    }

    public void SetHeadPos(float posY, bool isPunch)
    {
        if (m_head)
        {
            Vector3 pos = m_head.transform.parent.localPosition;
            // Head height is the base 0.57 plus the body offset; an offset of -0.2 gives 0.37.
            m_head.transform.parent.localPosition = new Vector3(pos.x, m_originHeadPosY + posY, pos.z);

            // Running head tweens are completed and removed here, before the optional punch is
            // started.
            m_head.transform.parent.DOKill(true);
            if (isPunch)
            {
                m_head.transform.parent.DOPunchPosition(new Vector3(0, 0.2f, 0), 0.2f).SetDelay(0.1f);
            }
        }
    }
}
