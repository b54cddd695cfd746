/*
 * Creature subtype that adds a particle-system reference, which serialization skips.
 */
using System;
using UnityEngine;

[Serializable]
public class Dragon : Creature
{
    [NonSerialized]
    public ParticleSystem heartParticles;
}
