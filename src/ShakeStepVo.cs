/*
 * One shake step: time, per-axis x, y, z values, and a HOTween ease type or parent-ease flag.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Dorrefen
{
    public struct ShakeStepVo
    {
        public float time;
        public float x;
        public float y;
        public float z;
        public bool usedParentEaseType;
        public EaseType easeType;
    }
}
