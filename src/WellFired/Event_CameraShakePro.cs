/*
 * Sequencer event that jitters the affected object's X and Y position around a saved origin. The
 * power curve gives the shake strength at the time passed in, and subPower scales each axis. Fire,
 * undo and end each put the object back at the origin. In the editor, the origin is captured once,
 * on the first Update that has an object.
 */
using System;
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("Custom/Event_CameraShakePro Play")]
    [USequencerFriendlyName("Event_CameraShakePro Play")]
    public class Event_CameraShakePro : USEventBase
    {
        [Tooltip("震动大小随时间变化趋势")]
        public AnimationCurve power = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.5f), new Keyframe(1f, 0f));

        [Tooltip("XY方向震动比例")]
        public Vector3 subPower = Vector3.one;
        Vector3 originPos;
        bool editorInit = false;

        private void Update()
        {
            if (!Application.isPlaying && !editorInit)
            {
                if (!AffectedObject)
                    return;

                originPos = AffectedObject.transform.position;
                editorInit = true;
            }
        }

        public override void FireEvent()
        {
            // The origin is captured at fire time, so the object shakes around wherever it
            // currently stands.
            originPos = AffectedObject.transform.position;

            ResetPosition();
        }

        public override void ProcessEvent(float deltaTime)
        {
            // The passed time is used as the curve's input, and negative results clamp to 0. With
            // the default curve, an input of 0.5 gives strength 0.5.
            float p = Mathf.Max(power.Evaluate(deltaTime), 0);

            // Integer Range excludes 100, so each factor lies in [-1, 0.99]. With p = 0.5 and
            // subPower.x = 1, the X offset stays within about ±0.5. Z is left unchanged.
            float powerX = (UnityEngine.Random.Range(-100, 100) / 100.0f) * p * subPower.x;
            float powerY = (UnityEngine.Random.Range(-100, 100) / 100.0f) * p * subPower.y;

            AffectedObject.transform.position = new Vector3(originPos.x + powerX, originPos.y + powerY, originPos.z);
        }


        public override void UndoEvent()
        {
            ResetPosition();
        }

        public override void ResumeEvent()
        {
        }

        public override void PauseEvent()
        {
        }

        public override void EndEvent()
        {
            ResetPosition();
        }

        void ResetPosition()
        {
            AffectedObject.transform.position = originPos;
        }
    }
}
