/*
 * Plays a card swing animation and, for AnimateTime seconds after StartSwing, checks the card
 * every frame. Each check re-activates objects, restores the texture's enabled flag, full alpha,
 * unit scale and the configured size, and restarts a stopped animation, logging an error for every
 * repair. When the time runs out the status is reset and UIs closes UIScratch. A click before then
 * stops the per-frame checks and the timed close, and runs ClickInvoke once.
 */
using UnityEngine;
using System;

public class UISpriteSwinger : MonoBehaviourEx
{
	public Animation ani;
	public UITexture texture_Card;
	public Vector2  textureSize;

	public float	AnimateTime = 5f;
	public Action   ClickInvoke;
	
	/// <summary>
	/// Gates all work in Update; set by StartSwing and cleared by ResetStatus.
	/// </summary>
	private bool    triggering = false;
	private float   triggerTime;
	
	private void CheckActive()
	{
		if ( !ani.gameObject.activeInHierarchy )
		{
			Debug.LogError( "Scratch Card Animation Object is disabled" );
			ani.gameObject.SetActive(true);
		}
		if ( !gameObject.activeInHierarchy )
		{
			Debug.LogError( "Scratch Card Object is disabled" );
			gameObject.SetActive(true);
		}
		if ( !texture_Card.gameObject.activeInHierarchy )
		{
			Debug.LogError( "Scratch Card Texture Object is disabled" );
			texture_Card.gameObject.SetActive(true);
		}
	}
	
	private void CheckTexture()
	{
		if ( !texture_Card.enabled )
		{
			Debug.LogError( "Scratch Card Texture is disabled" );
			texture_Card.enabled = true;
		}
		if ( texture_Card.alpha != 1f )
		{
			Debug.LogError( "Scratch Card Texture alpha is not 1" );
			texture_Card.alpha = 1f;
		}
	}
	
	private void CheckAnimation( )
	{
		if ( !ani.isPlaying )
		{
			ani.Play();
			Debug.LogError( "no SwingAnimation is Playing, ReActive it" );
		}
	}

	
	private void CheckScaleAndSize( )
	{
		if ( texture_Card.transform.localScale != Vector3.one )
		{
			Debug.LogError( "Scratch Card Object Scale is not 1" );
			texture_Card.transform.localScale = Vector3.one;
		}
		// The size is written back truncated to int, so a textureSize of 120.7 becomes a width of
		// 120.
		if ( texture_Card.localSize != textureSize )
		{
			Debug.LogError( "Scratch Card Object Widget Size not Match");
			texture_Card.width = (int)textureSize.x;
			texture_Card.height = (int)textureSize.y;
		}
	}
	
	public void StartSwing( )
	{
		// If no Animation is assigned, nothing starts and Update stays idle.
		if ( ani )
		{
			CheckActive();
			ani.Play();
			triggering = true;
			triggerTime = Time.time;
		}
	}

	void Update()
	{
		if ( triggering )
		{
			// With AnimateTime 5 and a start at 10s, the close happens on the first frame after
			// 15s.
			if (Time.time - triggerTime > AnimateTime)
			{
				CloseUI();
			}
			else
			{
				CheckActive();
				CheckTexture();
				CheckAnimation();
				CheckScaleAndSize();
			}
		}
	}
	
	void ResetStatus()
	{
		triggerTime = 0;
		triggering = false;
	}
	
	void CloseUI()
	{
		ResetStatus();
		UIs.CloseUI<UIScratch>();
	}
	
	public void OnClick()
	{
		// Resetting before the callback stops both the per-frame checks and the timed CloseUI.
		ResetStatus();
		if( ClickInvoke != null )
		{
			ClickInvoke();
			// Cleared after the call so that a second click does nothing until a new callback is
			// set.
			ClickInvoke = null;
		}
	}

}
