// Stands in for ProfilerUtils.FPSCounter, a frame-rate counter component: FPS is the frames per
// second of real time, measured over each half second.
using UnityEngine;

namespace ProfilerUtils
{
    public class FPSCounter : MonoBehaviour
    {
        private const float Interval = 0.5f;

        private int frames;
        private float elapsed;

        public float FPS { get; private set; }

        private void Update()
        {
            frames++;
            elapsed += Time.unscaledDeltaTime;
            if (elapsed >= Interval)
            {
                FPS = frames / elapsed;
                frames = 0;
                elapsed = 0f;
            }
        }
    }
}
