/*
 * Makes a trigger volume act like water: it optionally scrolls a material's texture, spawns a
 * particle effect where bodies enter, and slows bodies inside it.
 */
using UnityEngine;

public class WaterArea : MonoBehaviour
{
    public Renderer targetRenderer;
    public GameObject particlePrefab;
    public bool isTextureAni;
    public Vector2 aniDirection;
    public Vector2 resistVelocity = new Vector2(1.1f, 1.1f);

    Material mat;
    Vector2 offset = Vector2.zero;

    void Start()
    {
        if (isTextureAni && targetRenderer != null)
        {
            // Reading `material` gives this renderer its own instance, so the scrolling does not
            // change other objects that share the material.
            mat = targetRenderer.material;
        }
    }

    void Update()
    {
        if (isTextureAni && mat != null)
        {
            offset += aniDirection * Time.deltaTime;
            mat.SetTextureOffset("_MainTex", offset);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (particlePrefab != null)
        {
            Instantiate(particlePrefab, c.transform.position, Quaternion.identity);
        }
    }

    void OnTriggerStay(Collider c)
    {
        // Divides x and y velocity on every trigger stay, leaving z untouched. With a resist value
        // of 1.1, a speed of 5 drops to about 4.55 each physics step.
        var velocity = c.GetComponent<Rigidbody>().velocity;
        velocity.x = velocity.x / resistVelocity.x;
        velocity.y = velocity.y / resistVelocity.y;
        c.GetComponent<Rigidbody>().velocity = velocity;
    }
}
