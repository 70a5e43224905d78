/*
 * Plays one fixed sound each time a particle from this object collides.
 */
using UnityEngine;

public class DropCupSound : MonoBehaviour {
    private void OnParticleCollision( GameObject other )
    {
        Audio.PlaySound( 20024 );
    }
}
