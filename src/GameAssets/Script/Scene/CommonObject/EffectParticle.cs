/*
 * Turns emission on or off for every assigned particle system at once, skipping empty slots.
 */
using UnityEngine;

public class EffectParticle : MonoBehaviour
{
    public ParticleSystem[] particleSystems;

    public void enable(bool b)
    {

        for (int i = 0; i < this.particleSystems.Length; i++)
        {
            if(this.particleSystems[i] != null)
            this.particleSystems[i].enableEmission = b;
        }

    }
}
