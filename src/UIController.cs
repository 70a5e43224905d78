/*
 * Base for UI panels that show and hide their game object, optionally through tweens, with hooks
 * for subclasses at open, close, load and tween finish. CompleteLoad runs once after creation: it
 * places the panel, replaces @number@ label texts with looked-up text, wires TweenFinish to the
 * first open tween, runs OnLoadComplete and leaves the panel hidden. SetVisible then calls
 * OnOpenUI or OnCloseUI; with tweens, closing plays them in reverse and the object is deactivated
 * only in TweenFinish. Hook exceptions are logged without stopping the flow.
 */
using UnityEngine;


public class UIController : MonoBehaviourEx {

	public int title;

	public bool isDownload {get; private set;}
	
	private bool visible = false;
	
	public bool havePrevious = false;
	public bool isVisible { get { return visible; } }
	
	public UITweener[] openTween = null;
	
	private void TranslateText()
	{
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		
		for(int i = 0; i < labels.Length; i++)
		{
			// Only @digits@ texts are translated: @105@ gets text 105, while @@ or @ab@ stay as
			// they are.
			if(labels[i].text.Length < 3)
				continue;
			
			if(labels[i].text[0] != '@' || labels[i].text[labels[i].text.Length-1] != '@')
				continue;

			uint textid = 0;
			if(!uint.TryParse(labels[i].text.Substring(1,labels[i].text.Length-2),out textid))
				continue;
		
			labels[i].text = Text.Get(textid);

		}		

	}
	
	protected virtual void OnOpenUI( bool callByPrevius, object[] paramList ) {

		// Activated before the tweens play, since an inactive object does not run them.
		UpdateActive();
		
		if(openTween != null && openTween.Length > 0)
		{
			for(int i = 0; i < openTween.Length; i++)
			{
					openTween[i].PlayForward();
			}	
		}	
	}

	protected virtual bool OnCloseUI(object[] paramList) {

		if (openTween != null && openTween.Length > 0) {
			for (int i = 0; i < openTween.Length; i++) {
				openTween [i].PlayReverse ();
			}	
				}
		else {		
			// Without tweens the panel hides at once; with tweens hiding waits for TweenFinish.
			UpdateActive();
		}
		return true;
	}
	public void SetVisible(bool isShow,  bool callByPrevius = false,  params object[] parameters) {

		if (gameObject == null) {
			return;
		}
		
		// Repeated calls with the same value do nothing, so hooks never run twice in a row.
		if (visible == isShow) {
			return;
		}	
		
		visible = isShow;
	
		if (isShow) {
			try {
				OnOpenUI(callByPrevius,parameters);		
			} catch (System.Exception ex) {
				Debug.LogException (ex);		
			}
		}
		else {
			try {
				if(!OnCloseUI(parameters))
				{
					// A subclass refuses closing by returning false, which keeps the panel marked
					// visible.
					visible = true;
				}
			} catch (System.Exception ex) {
				Debug.LogException (ex);		
			}
		}
	
	
	}

	protected virtual void OnOpenTweenFinish(){}
	
	protected virtual void OnCloseTweenFinish(){}
	
	public void TweenFinish() {
		if (visible) {
			try {
				OnOpenTweenFinish();
			} catch (System.Exception ex) {
				Debug.LogException (ex);		
			}
		}
		else {
			try {
				OnCloseTweenFinish();
			} catch (System.Exception ex) {
				Debug.LogException (ex);		
			}
			UpdateActive();
		}
		transform.localScale = Vector3.one;
	}	

	protected void UpdateActive() {
		
		gameObject.SetActive(visible);
	}	
	
	protected virtual void OnLoadComplete(){}
	
	public void CompleteLoad( bool isDownload ) {
		
		this.isDownload = isDownload;

        UIPanel pan = GetComponentInChildren<UIPanel>();
        if (pan && pan.depth > 50) {
            // Panels deeper than 50 sit at z of minus ten times depth; depth 60 gives -600.
            transform.localPosition = new Vector3(0, 0, -pan.depth * 10);
        }
        else {
            transform.localPosition = Vector3.zero;
        }
		transform.localScale = Vector3.one;
		
		TranslateText();

		if (openTween != null && openTween.Length > 0) {
			// Only the first tween's finish is wired, so it decides when TweenFinish runs for the
			// whole group.
			openTween[0].AddOnFinished( new EventDelegate.Callback(TweenFinish) );		
		}
		
		try {
			OnLoadComplete();
		} catch (System.Exception ex) {
			Debug.LogException (ex);		
		}

		InitTeachInfo ();
		
		visible = false;
		// Loading always ends hidden, whatever visible held before.
		gameObject.SetActive(false);
	}
	private void InitTeachInfo(){
		if (CheckUITeach ()) {
				
			Singleton<Teach>.Inst.AddUITagTeach(this.name);
		}
	}


    /// <summary>
    /// 是否可教学
    /// </summary>
    /// <returns><c>true</c>, if UITeach was checked, <c>false</c> otherwise.</returns>
    public bool CheckUITeach() {
		// Panels whose name contains any listed fragment get no teaching tag.
		if (	name.Contains("UILogin") ||
		   		name.Contains("UIServerList")|| 
		    	name.Contains("UICheckBox") || 
		    	name.Contains("UICountBox") || 
		 	  	name.Contains("UIInputBox") || 
		    	name.Contains("UIImageBox") ||
                name.Contains("UIMessage") ||
                name.Contains("UIWaiting") ||
                name.Contains("UIDebug") ||
                name.Contains("UIDetector") ||
                name.Contains("UIDeviceInfo") ||
                name.Contains("UITeach")) {
            return false;
            }

        return true;
    }

}
