/*
 * After the base controller's open handling, plays the attached Animation if one is assigned.
 */
using UnityEngine;


public class UIMovieCut : UIController
{
    public Animation animate;
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        if (animate)
        {
            animate.Play();
        }
    }
}
