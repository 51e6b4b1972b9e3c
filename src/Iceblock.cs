/*
 * Breaks this block when an object tagged "ball" collides with it, letting its sound and particles
 * play out before the object is removed.
 */
using UnityEngine;

public class Iceblock : MonoBehaviour
{
    private SpriteRenderer m_renderer;
    private BoxCollider2D m_collider;
    private AudioSource m_audioSource;

    public float destroyTime;

    public ParticleSystem breakParticle;

    void Start()
    {
        m_renderer = GetComponent<SpriteRenderer>();
        m_collider = GetComponent<BoxCollider2D>();
        m_audioSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter2D(Collision2D other) 
    {
        if (other.gameObject.CompareTag("ball"))
        {
            breakParticle.Play();
            m_audioSource.Play();
            // Hiding the sprite and disabling the collider at once stops further hits, while
            // Destroy waits destroyTime seconds.
            m_renderer.enabled = false;
            m_collider.enabled = false;
            Destroy(gameObject, destroyTime);
        }        
    }

}
