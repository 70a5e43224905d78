// Stands in for PigeonCoopToolkit's trails (PigeonCoopToolkit.Effects.Trails.SmoothTrail, a trail
// renderer). It holds whether it emits and its trail settings, and draws nothing.
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    [Serializable]
    public class TrailRendererData
    {
        /// <summary>Seconds that a point of the trail lasts.</summary>
        public float Lifetime = 1f;
    }

    public class SmoothTrail : MonoBehaviour
    {
        public bool Emit = true;
        public TrailRendererData TrailData = new TrailRendererData();
    }
}
