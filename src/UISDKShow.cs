/*
 * Closes itself one second after opening, through a coroutine started once base OnOpenUI has run.
 */
using UnityEngine;
using System.Collections;

public class UISDKShow : UIController 
{	
	//================================================================
	// Protected.
	//================================================================
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		base.OnOpenUI(callByPrevius, paramList);

        CoroutineMgr.StartCoroutineEx(WaitClose());
	}

    private IEnumerator WaitClose()
    {
        yield return new WaitForSeconds(1.0f);

        UIs.CloseUI<UISDKShow>();
    }
}
