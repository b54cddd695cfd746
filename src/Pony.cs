/*
 * Creature subtype with a particle-system reference that is left out of serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class Pony : Creature
{
    [NonSerialized]
    public ParticleSystem heartParticles;
}
