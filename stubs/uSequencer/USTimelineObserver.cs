// Stands in for uSequencer (WellFired): USTimelineObserver, the timeline that switches the viewing
// camera: at each keyframe's FireTime its camera is turned on and the other keyframes' cameras off.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    [Serializable]
    public class USObserverKeyframe
    {
        public float FireTime;
        /// <summary>The scene path of the keyframe's camera as authored.</summary>
        public string cameraPath;
        public Camera KeyframeCamera;

        internal bool Fired { get; private set; }

        internal void Fire()
        {
            Fired = true;
        }

        public void UnFire()
        {
            Fired = false;
        }
    }

    public class USTimelineObserver : USTimelineBase
    {
        /// <summary>Layers whose cameras the switching leaves alone.</summary>
        public int layersToIgnore;
        public List<USObserverKeyframe> observerKeyframes = new List<USObserverKeyframe>();

        public override void StartTimeline()
        {
            foreach (USObserverKeyframe keyframe in observerKeyframes)
            {
                keyframe.UnFire();
            }
        }

        public override void Process(float sequencerTime)
        {
            USObserverKeyframe current = null;
            foreach (USObserverKeyframe keyframe in observerKeyframes)
            {
                if (keyframe.FireTime <= sequencerTime && (current == null || keyframe.FireTime >= current.FireTime))
                {
                    current = keyframe;
                }
            }
            if (current == null || current.Fired)
            {
                return;
            }
            current.Fire();
            foreach (USObserverKeyframe keyframe in observerKeyframes)
            {
                Camera camera = keyframe.KeyframeCamera;
                if (camera && keyframe != current && camera != current.KeyframeCamera && (layersToIgnore & (1 << camera.gameObject.layer)) == 0)
                {
                    camera.enabled = false;
                }
            }
            if (current.KeyframeCamera)
            {
                current.KeyframeCamera.enabled = true;
            }
        }
    }
}
