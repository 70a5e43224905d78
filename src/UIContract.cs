/*
 * Yes records acceptance in the settings and starts the login coroutine; No quits the application.
 */
using UnityEngine;

public class UIContract : UIController {

    public void Yes_OnClick()
    {
        Singleton<Setting>.Inst.acceptedContract = true;
        CoroutineMgr.StartCoroutineEx(Main.Login());
    }

    public void No_OnClick()
    {
        Application.Quit();
    }
}
