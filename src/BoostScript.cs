/*
 * Fades out a boost flash sprite. Its intensity drops by decayRate per second while its UV offset
 * scrolls, it keeps facing the main camera, and it hides once intensity reaches 0.01.
 */
using System;
using UnityEngine;
[Serializable]
public class BoostScript : MonoBehaviour
{
	public float decayRate;
	public float changeRate;
	public float intensity;
	public float bangOffset;
	public virtual void  Start (  )
	{
		// A random starting offset keeps overlapping flashes from looking alike.
		bangOffset = UnityEngine.Random.Range( 0f, 1f );
		renderer.material.SetFloat( "_Intensity", intensity );
		renderer.material.SetFloat( "_UVOffset", bangOffset );
		transform.LookAt( Camera.main.transform.position );
	}
	
	public virtual void  Update (  )
	{
		intensity -= decayRate * Time.deltaTime;
		bangOffset += changeRate * Time.deltaTime;
		renderer.material.SetFloat( "_Intensity", intensity );
		renderer.material.SetFloat( "_UVOffset", bangOffset );
		transform.LookAt( Camera.main.transform.position );
		// For example, an intensity of 1 with a decayRate of 2 hides after about half a second.
		if( intensity <= 0.01f )
		{
			intensity = 0;
			renderer.enabled = false;
		}
	}
}
