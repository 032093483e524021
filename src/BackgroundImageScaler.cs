/*
 * Keeps a persistent background object 300 units in front of the singleton camera and feeds its
 * material aspect-based scale factors. It recomputes those factors only when the screen shape
 * changes. When animated, it scrolls an offset. It draws only while the menu state is Playing,
 * Paused or Gambling.
 */
using System;
using UnityEngine;
[Serializable]
public class BackgroundImageScaler : MonoBehaviour
{
	private float XScale;
	private float YScale;
	private float lastAspect;
	private float newAspect;
	private float offset;
	public virtual void  Start (  )
	{
		UnityEngine.Object.DontDestroyOnLoad( gameObject );
		// Adding 0f forces float division. Halving the aspect means 1920x1080 gives 0.889, so
		// XScale becomes 0.889 and YScale 1, while 3840x1080 gives 1.78, so XScale becomes 1 and
		// YScale 0.5625.
		lastAspect = ( ( Screen.width + 0f ) / Screen.height ) * 0.5f;
		if( ! ( lastAspect < 1 ) )
		{
			YScale = 1 / lastAspect;
			XScale = 1;
		}
		else
		{
			XScale = lastAspect;
			YScale = 1;
		}
		renderer.material.SetFloat( "_XScale", XScale );
		renderer.material.SetFloat( "_YScale", YScale );
	}
	
	public bool animated;
	
	public float animSpeed;

	public BackgroundImageScaler (  ) : base()
	{
		animSpeed = 0.1f;
	}
	
	public virtual void  Update (  )
	{
		// The position is re-anchored every frame in camera space, so the background follows any
		// camera motion.
		transform.position = CamScript.singletonCam.transform.TransformPoint( 0,0,300 );
		if( animated )
		{
			offset -= animSpeed * Time.deltaTime;
			renderer.material.SetFloat( "_Offset", offset );
		}
		if( ( ( CamScript.mainMenu == MenuState.Playing )  || ( CamScript.mainMenu == MenuState.Paused )  )  || ( CamScript.mainMenu == MenuState.Gambling ) )
		{
			renderer.enabled = true;
		}
		else
		{
			renderer.enabled = false;
		}
		newAspect = ( ( Screen.width + 0f ) / Screen.height ) * 0.5f;
		// The shader floats are pushed only on an exact change, so steady frames skip the material
		// writes.
		if( newAspect != lastAspect )
		{
			lastAspect = newAspect;
			if( ! ( lastAspect < 1 ) )
			{
				YScale = 1 / lastAspect;
				XScale = 1;
			}
			else
			{
				XScale = lastAspect;
				YScale = 1;
			}
			renderer.material.SetFloat( "_XScale", XScale );
			renderer.material.SetFloat( "_YScale", YScale );
		}
	}
}
