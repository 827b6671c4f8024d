using System;
using UnityEngine;

namespace SYDATO.Game
{
    // Speed of one move type: Normal in world units per second, Duration of one anim cycle in
    // seconds (> 0 for weighted speeds) and the noise the actor makes with it.
    [Serializable]
    public class MoveSpeed
    {
        public MoveType Type;
        public Vector2 Normal;
        public float Duration;
        public int NoiseLevel;

        public MoveSpeed(MoveType type, Vector2 normal, float duration, int noiseLevel)
        {
            Type = type;
            Normal = normal;
            Duration = duration;
            NoiseLevel = noiseLevel;
        }
    }
}
