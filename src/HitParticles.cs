/*
 * Inspector pairing of a physics material with a particle system for hits on it.
 */
using UnityEngine;

[System.Serializable]
public class HitParticles
{
    public PhysicMaterial HitMaterial;
    public ParticleSystem Particles;
}
