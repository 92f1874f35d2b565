/*
 * Loads the character meshes once from Resources and keeps them for the whole run as a persistent
 * singleton. Awake builds each resource path from m_path, a part name, an underscore and
 * m_indexingName, then formats it with the model number. Models that fail to load are skipped, so
 * a list can end up shorter than m_modelCount. The dummies read m_sticks, m_heads, m_bodies and
 * m_bodiesParts by item index.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    private static CharacterManager _instance;

    // Instance
    public static CharacterManager Instance
    {
        get
        {
            // If Instance is used before any Awake, the getter looks for a manager in the scene
            // and otherwise creates an empty one. AddComponent runs that one's Awake at once, and
            // with m_modelCount at 0 it loads no meshes.
            if (_instance == null)
            {
                _instance = FindObjectOfType<CharacterManager>();
                if (!_instance)
                {
                    _instance = new GameObject(typeof(CharacterManager).ToString()).AddComponent<CharacterManager>();
                }
            }

            return _instance;
        }
    }

    public int m_modelCount;

    public string m_path;
    public string m_stickName;
    public string m_headName;
    public string m_bodyName;
    public List<string> m_bodyPartsName;
    public string m_indexingName;

    public List<Sprite> m_headImages;

    public List<Mesh> m_sticks;
    public List<Mesh> m_heads;
    public List<Mesh> m_bodies;
    public List<List<Mesh>> m_bodiesParts;
    public List<float> m_bodiesPosY;

    public virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // 작살
        for (int i = 0; i < m_modelCount; i++)
        {
            // The number i + 1 fills any {0} placeholder in the concatenated path, so models are
            // numbered from 1; with a count of 3 the numbers are 1, 2 and 3.
            Mesh model = (Mesh)Resources.Load(string.Format(m_path + m_stickName + "_" + m_indexingName, i + 1), typeof(Mesh));
            if (model)
            {
                m_sticks.Add(model);
            }
        }

        // 머리
        for (int i = 0; i < m_modelCount; i++)
        {
            Mesh model = (Mesh)Resources.Load(string.Format(m_path + m_headName + "_" + m_indexingName, i + 1), typeof(Mesh));
            if (model)
            {
                m_heads.Add(model);
            }
        }

        // 몸
        for (int i = 0; i < m_modelCount; i++)
        {
            Mesh model = (Mesh)Resources.Load(string.Format(m_path + m_bodyName + "_" + m_indexingName, i + 1), typeof(Mesh));
            if (model)
            {
                m_bodies.Add(model);
            }
        }

        // 몸 파츠
        m_bodiesParts = new List<List<Mesh>>();
        for (int i = 0; i < m_modelCount; i++)
        {
            List<Mesh> partMeshes = new List<Mesh>();

            for (int j = 0; j < m_bodyPartsName.Count; j++)
            {
                Mesh model = (Mesh)Resources.Load(string.Format(m_path + m_bodyPartsName[j] + "_" + m_indexingName, i + 1), typeof(Mesh));
                if (model)
                {
                    partMeshes.Add(model);
                }
            }

            // A model with no body parts found adds no entry, so only models with at least one
            // part appear in m_bodiesParts.
            if (partMeshes.Count > 0)
            {
                m_bodiesParts.Add(partMeshes);
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Clearing the static reference on quit makes the next access start again with a fresh
        // lookup.
        _instance = null;
    }
}
