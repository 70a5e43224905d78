// Stands in for DOTween (DG.Tweening): its hidden manager object, made on the first tween and kept
// across level loads, whose Update steps every live tween by the frame's Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;

        private readonly List<Tweener> tweens = new List<Tweener>();
        private readonly List<Tweener> stepping = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        private void Update()
        {
            // Tweens made by a callback during this pass start on the next frame.
            stepping.Clear();
            stepping.AddRange(tweens);
            float deltaTime = Time.deltaTime;
            for (int i = 0; i < stepping.Count; i++)
            {
                stepping[i].Step(deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
