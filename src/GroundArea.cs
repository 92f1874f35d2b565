/*
 * Plays landing effects when something hits this ground: a prefab spawned at a contact point and a
 * burst from an attached particle system. Each plays at most once until it is re-armed. The prefab
 * re-arms when the same object leaves, and both reset through StageManager.nextAction.
 */
using UnityEngine;

public class GroundArea : MonoBehaviour
{
    public GameObject particlePrefab;
    public ParticleSystem particleSystem;
    public int burstCount = 5;

    private bool isPrefab;
    private bool isParticleSystem;
    private GameObject collisionObject;

    void Awake()
    {
        StageManager.nextAction += Init;
    }

    void OnDestroy()
    {
        StageManager.nextAction -= Init;
    }

    void Init()
    {
        isPrefab = false;
        isParticleSystem = false;
        collisionObject = null;
    }

    void OnCollisionEnter(Collision c)
    {
        for (int i = 0; i < c.contacts.Length; i++)
        {
            // The isPrefab guard means only the first contact point of the first hit spawns the
            // prefab.
            if (!isPrefab && particlePrefab != null)
            {
                collisionObject = c.gameObject;
                Instantiate(particlePrefab, c.contacts[i].point, Quaternion.identity);
                isPrefab = true;
            }
        }

        if (!isParticleSystem && particleSystem != null)
        {
            // The burst size comes from burstCount, cast to short, and fires at time 0 when Play
            // starts.
            ParticleSystem.Burst burst = new ParticleSystem.Burst(0f, (short)burstCount);
            particleSystem.emission.SetBursts(new ParticleSystem.Burst[] { burst });
            particleSystem.Play();
            isParticleSystem = true;
        }
    }

    void OnCollisionExit(Collision c)
    {
        if (isPrefab && c.gameObject == collisionObject)
        {
            isPrefab = false;
        }
    }
}
