/*
 * Drives a game ball. It adds extra downward speed each physics step, heats the heavy variant on
 * hot level pixels, and bounces it off walls and level geometry. When a kar touches a heavy ball,
 * it selects kars; in team mode, a kar touching a light ball records the touching team. In game
 * mode 4, it scores a light ball that rests inside the matching team's goal range. Every loss path
 * runs through explode, which hides the ball and pushes nearby grounded kars away. Much of the
 * scoring and kar state lives in static fields on CamScript.
 */
using System;
using System.Linq;
using UnityEngine;
[Serializable]
public class BallScript : MonoBehaviour
{
	public bool isHeavy;
	public Transform DropProject;
	public Transform dropArrow;
	public Transform dropChillArrow;
	public Transform dropHeatArrow;
	public float explosionMagnitude;
	public SelectFireScript selector;
	public SelectFireScript selectorInst;
	public float gravityForce;
	public GameObject explosion;
	public GameObject shock;
	public AudioClip boomSound;
	public Texture textureNoGlow;
	public Texture textureGlow;
	public virtual void  OnDestroy (  )
	{
		if( selectorInst != null )
		{
			UnityEngine.Object.Destroy( selectorInst.gameObject );
		}
	}
	
	public int roundNum;
	
	public bool lastTeamTouchChill;
	
	public bool untouched;
	
	private Color posColour;
	
	public float heatFactor;

	public BallScript (  ) : base()
	{
	}
	
	public virtual void  Awake (  )
	{
		// The selector ring is parented at the ball's centre, slightly larger, and stays hidden
		// until a kar touches the ball.
		selectorInst = ((SelectFireScript)( UnityEngine.Object.Instantiate( selector, transform.position, Quaternion.identity ) ));
		selectorInst.transform.parent = transform;
		selectorInst.transform.localPosition = Vector3.zero;
		selectorInst.transform.localScale = new Vector3( 1.1f,1.1f,1.1f );
		selectorInst.renderer.enabled = false;
		// The prefab reference is replaced by its own instance, so LateUpdate moves the projector
		// copy that follows the ball.
		DropProject = ((Transform)( UnityEngine.Object.Instantiate( DropProject, transform.position, Quaternion.identity ) ));
		DropProject.parent = transform;
		DropProject.transform.eulerAngles = new Vector3( 90,0,0 );
		var proj = ((Projector)( DropProject.GetComponent( typeof( Projector ) ) ));
		// The projector covers twice the ball's world X scale, matching its shadow to the ball
		// size.
		proj.orthographicSize = transform.lossyScale.x * 2;
		// The inspector value is halved once here; FixedUpdate then subtracts it from vertical
		// velocity every physics step.
		gravityForce *= 0.5f;
		UnityEngine.Object.DontDestroyOnLoad( gameObject );
		if( ! isHeavy )
		{
			dropChillArrow = (( Transform )UnityEngine.Object.Instantiate( dropArrow, new Vector3( transform.position.x, - 0.1f, transform.position.y ), Quaternion.identity ));
			dropChillArrow.renderer.material.color = new Color( 1,0.5f,0.0f,1 );
			// Queue 1996 sits just before Unity's Geometry queue of 2000, so the arrows draw ahead
			// of opaque scenery.
			dropChillArrow.renderer.material.renderQueue = 1996;
			dropChillArrow.transform.parent = transform;
			dropHeatArrow = (( Transform )UnityEngine.Object.Instantiate( dropArrow, new Vector3( transform.position.x, - 0.1f, transform.position.y ), Quaternion.identity ));
			dropHeatArrow.renderer.material.color = new Color( 0,0.5f,1,1 );
			dropHeatArrow.renderer.material.renderQueue = 1996;
			dropHeatArrow.transform.parent = transform;
		}
	}
	
	/// <summary>
	/// Maps the ball's world X and Z onto 0..1 across the current level renderer's bounds. For
	/// example, with X bounds of -50..50, a ball at x=0 gives 0.5. The values are passed swapped,
	/// so texture u follows world Z and v follows world X.
	/// </summary>
	public virtual Color getPosColour (  )
	{
		var uv = new Vector3();
		var gameLevel = CamScript.singletonCam.levelRenderer[CamScript.currentLevelIndex];
		var scaleFactor = gameLevel.bounds.max.x - gameLevel.bounds.min.x;
		uv.x = ( transform.position.x - gameLevel.bounds.min.x ) / scaleFactor;
		scaleFactor = gameLevel.bounds.max.z - gameLevel.bounds.min.z;
		uv.y = ( transform.position.z - gameLevel.bounds.min.z ) / scaleFactor;
		return CamScript.singletonCam.levelTex[CamScript.currentLevelIndex].GetPixelBilinear( uv.y, uv.x );
	}
	
	public virtual void  FixedUpdate (  )
	{
		if( isHeavy )
		{
			// The ballActive value marks which ball type is in play, with 5 for heavy and 1 for
			// light; it is reset to 0 when the ball is hidden below.
			CamScript.ballActive = 5;
		}
		else
		{
			CamScript.ballActive = 1;
		}
		Vector3 velocity = rigidbody.velocity;
		velocity.y = rigidbody.velocity.y - gravityForce;
		rigidbody.velocity = velocity;
		if( rigidbody.transform.position.y < - 40 )
		{
			explode();
		}
		// Only Playing and Paused keep the ball alive; any other menu state hides it.
		if( CamScript.mainMenu != MenuState.Playing )
		{
			if( CamScript.mainMenu != MenuState.Paused )
			{
				gameObject.SetActive( false );
				CamScript.ballActive = 0;
			}
		}
		posColour = getPosColour();
		// A heavy ball over a pixel with red above 0.5 gains 0.004 per step and otherwise cools
		// four times as fast. Starting from 0, it reaches 1 and explodes after 250 uninterrupted
		// hot steps.
		if( isHeavy && ! ( posColour.r <= 0.5f ) )
		{
			heatFactor = Mathf.Max( heatFactor + 0.004f, 0.004f );
		}
		else
		{
			heatFactor = Mathf.Max( heatFactor - 0.016f, 0 );
		}
		if( ! ( heatFactor < 1 ) )
		{
			Debug.Log( "Overheated!" );
			explode();
		}
	}
	
	public virtual void  Update (  )
	{
		// A new round silences any bounce sound still playing from the previous one.
		if( roundNum != CamScript.roundNum )
		{
			roundNum = CamScript.roundNum;
			audio.Stop();
		}
		// Pitch follows the time scale, so slow motion also slows the sound.
		audio.pitch = Time.timeScale;
		renderer.material.SetFloat( "_OverHeatFactor", heatFactor );
	}
	
	public virtual void  LateUpdate (  )
	{
		var dir = new Vector3();
		selectorInst.transform.LookAt( Camera.main.transform.position );
		DropProject.transform.position = transform.position;
		DropProject.transform.eulerAngles = new Vector3( 90,0,0 );
		if( ! isHeavy )
		{
			dropChillArrow.transform.position = new Vector3( transform.position.x, transform.position.y - 5, transform.position.z );
			dir = CamScript.chillGoalPos - dropChillArrow.transform.position;
			// Each arrow is placed 5 units under the ball and yawed in degrees from atan2 of the
			// goal offset, with X negated to suit Unity's clockwise Y rotation.
			dropHeatArrow.transform.eulerAngles = new Vector3( 0,Mathf.Atan2( dir.z, - dir.x ) * 180 / Mathf.PI,0 );
			dropHeatArrow.transform.position = new Vector3( transform.position.x, transform.position.y - 5, transform.position.z );
			dir = CamScript.heatGoalPos - dropHeatArrow.transform.position;
			dropChillArrow.transform.eulerAngles = new Vector3( 0,Mathf.Atan2( dir.z, - dir.x ) * 180 / Mathf.PI,0 );
		}
	}
	
	public virtual void  checkKarBallGoals (  )
	{
		// Scoring needs a live round, a ball touched by a team-mode kar, and game mode 4.
		if( CamScript.roundOver )
		{
			return ;
		}
		if( untouched )
		{
			return ;
		}
		if( CamScript.gameMode == 4 )
		{
			// The chill goal is tested first, and each goal counts only if the last touching team
			// matches it. The score is passed to ding before it is incremented.
			if( ! ( Vector3.Magnitude( rigidbody.position - CamScript.chillGoalPos ) > CamScript.chillGoalRange ) && lastTeamTouchChill )
			{
				CamScript.chillGoodTime = Time.time;
				CamScript.chillLightUp = 1;
				CamScript.ding( CamScript.chillScore );
				explode();
				CamScript.chillScore++;
				CamScript.chillScored = true;
				CamScript.camShake = 15;
				CamScript.respawnTriggering = true;
				Debug.Log( CamScript.chillGoalPos.ToString() );
				Debug.Log( Vector3.Magnitude( rigidbody.position - CamScript.chillGoalPos ).ToString() );
				Debug.Log( CamScript.chillGoalRange.ToString() );
			}
			else
			{
				if( ! ( Vector3.Magnitude( rigidbody.position - CamScript.heatGoalPos ) > CamScript.heatGoalRange ) && ! lastTeamTouchChill )
				{
					CamScript.heatGoodTime = Time.time;
					CamScript.heatLightUp = 1;
					CamScript.ding( CamScript.heatScore );
					explode();
					CamScript.heatScore++;
					CamScript.chillScored = false;
					CamScript.camShake = 15;
					CamScript.respawnTriggering = true;
					Debug.Log( CamScript.heatGoalPos.ToString() );
					Debug.Log( Vector3.Magnitude( rigidbody.position - CamScript.heatGoalPos ).ToString() );
					Debug.Log( CamScript.heatGoalRange.ToString() );
				}
			}
		}
	}
	
	public virtual void  OnCollisionStay ( Collision collision )
	{
		// Resting contact with the level re-checks goals every physics step, so a ball that rolls
		// into range while still touching the ground scores.
		if( collision.gameObject.CompareTag( "Level" ) )
		{
			checkKarBallGoals();
		}
	}
	
	public virtual void  OnCollisionEnter ( Collision collision )
	{
		var bounceNormal = new Vector3();
		if( ! ( collision.contacts.Length <= 0 ) )
		{
			// The impact speed along the contact normal is divided by 100, clamped and squared,
			// then halved; for example, 50 becomes 0.5, then 0.25, then a volume of 0.125.
			audio.volume = Mathf.Pow( Mathf.Clamp( Vector3.Dot( collision.contacts[0].normal, collision.relativeVelocity ) * 1 / 100, 0, 1 ), 2 ) * 0.5f;
			audio.Play();
		}
		KarScript othercar = null;
		if( collision.gameObject.CompareTag( "Wall" ) && ! ( collision.contacts.Length <= 0 ) )
		{
			// Walls add the full normal component of the relative velocity, while level contacts
			// below add only a quarter of it, giving a weaker bounce.
			bounceNormal = collision.contacts[0].normal * ( Vector3.Dot( collision.contacts[0].normal, collision.relativeVelocity ) * 1 );
			rigidbody.velocity = rigidbody.velocity + bounceNormal;
		}
		else
		{
			if( collision.gameObject.CompareTag( "Goal" ) )
			{
				explode();
			}
			else
			{
				if( collision.gameObject.CompareTag( "Level" ) )
				{
					if( ! ( collision.contacts.Length <= 0 ) )
					{
						bounceNormal = collision.contacts[0].normal * ( Vector3.Dot( collision.contacts[0].normal, collision.relativeVelocity ) * 0.25f );
						rigidbody.velocity = rigidbody.velocity + bounceNormal;
					}
					else
					{
						checkKarBallGoals();
					}
				}
				else
				{
					othercar = null;
					othercar = ((KarScript)( collision.gameObject.GetComponent( typeof( KarScript ) ) ));
					if( othercar != null )
					{
						if( isHeavy )
						{
							// A heavy ball in team mode selects every kar on the toucher's team;
							// otherwise all kars are deselected first and only the toucher is
							// selected below. Unselected kars get the glow texture only when
							// mutators[0] is set.
							for( int i = 0; i < CamScript.kars.Length; i++ )
							{
								if( CamScript.teamEnabled )
								{
									if( CamScript.kars[i].teamChill == othercar.teamChill )
									{
										CamScript.kars[i].selected = true;
										CamScript.kars[i].renderer.material.SetTexture( "_GlowMap", textureNoGlow );
									}
									else
									{
										CamScript.kars[i].selected = false;
										if( CamScript.mutators[0] )
										{
											CamScript.kars[i].renderer.material.SetTexture( "_GlowMap", textureGlow );
										}
									}
								}
								else
								{
									CamScript.kars[i].selected = false;
									if( CamScript.mutators[0] )
									{
										CamScript.kars[i].renderer.material.SetTexture( "_GlowMap", textureGlow );
									}
								}
							}
							if( ! CamScript.teamEnabled )
							{
								othercar.selected = true;
								othercar.renderer.material.SetTexture( "_GlowMap", textureNoGlow );
								selectorInst.renderer.material.SetColor( "_Colour1", othercar.renderer.material.GetColor( "_Colour1" ) );
								selectorInst.renderer.enabled = true;
								renderer.material.SetColor( "_Heat", othercar.renderer.material.GetColor( "_Colour1" ) );
								renderer.material.SetFloat( "_HeatFactor", 1 );
							}
							else
							{
								// In team mode, the ball takes the team projector colour doubled
								// rather than the kar's own colour.
								selectorInst.renderer.material.SetColor( "_Colour1", ((Projector)othercar.DropProject.gameObject.GetComponent( typeof( Projector ) )).material.color * 2 );
								selectorInst.renderer.enabled = true;
								renderer.material.SetColor( "_Heat", ((Projector)othercar.DropProject.gameObject.GetComponent( typeof( Projector ) )).material.color * 2 );
								renderer.material.SetFloat( "_HeatFactor", 1 );
							}
						}
						if( ! isHeavy )
						{
							if( CamScript.teamEnabled )
							{
								// Only this team-mode touch clears untouched in this class, which
								// is what lets checkKarBallGoals score.
								untouched = false;
								selectorInst.renderer.material.SetColor( "_Colour1", ((Projector)othercar.DropProject.gameObject.GetComponent( typeof( Projector ) )).material.color * 2 );
								selectorInst.renderer.enabled = true;
								renderer.material.SetColor( "_Heat", ((Projector)othercar.DropProject.gameObject.GetComponent( typeof( Projector ) )).material.color * 2 );
								renderer.material.SetFloat( "_HeatFactor", 1 );
								lastTeamTouchChill = othercar.teamChill;
							}
						}
					}
				}
			}
		}
	}
	
	public virtual void  explode (  )
	{
		renderer.material.SetFloat( "_HeatFactor", 0 );
		if( isHeavy )
		{
			for( int i = 0; i < CamScript.kars.Length; i++ )
			{
				// Selection flips on every kar, so the previously unselected kars become the
				// selected set after a heavy ball blows up.
				CamScript.kars[i].selected = ! CamScript.kars[i].selected;
				if( CamScript.mutators[0] )
				{
					if( CamScript.kars[i].selected )
					{
						CamScript.kars[i].renderer.material.SetTexture( "_GlowMap", textureNoGlow );
					}
					else
					{
						CamScript.kars[i].renderer.material.SetTexture( "_GlowMap", textureGlow );
					}
				}
			}
		}
		// Taking the square root of a uniform random number biases the pitch toward 1 within the
		// range 0.5..1.
		CamScript.singletonCam.boomPitch = 0.5f + Mathf.Sqrt( UnityEngine.Random.Range( 0f, 1f ) ) * 0.5f;
		CamScript.singletonCam.boomSource.Play();
		var force = new Vector3();
		float magnitude = 0;
		UnityEngine.Object.Instantiate( explosion, rigidbody.position, Quaternion.identity );
		UnityEngine.Object.Instantiate( shock, rigidbody.position, Quaternion.identity );
		// The ball is hidden before the push, but its transform position is still read below.
		gameObject.SetActive( false );
		for( int i = 0; i < CamScript.kars.Length; i++ )
		{
			if( CamScript.kars[i].gameObject.activeSelf && CamScript.kars[i].touchedGround )
			{
				force = CamScript.kars[i].rigidbody.position - transform.position;
				// Falloff uses the square root of distance, floored at 1, so a kar 16 units away
				// gets explosionMagnitude/4/mass added to its speed. Crossing the outward
				// direction with down adds spin about a horizontal axis.
				magnitude = Mathf.Max( 1, Mathf.Pow( force.magnitude, 0.5f ) );
				force.Normalize();
				CamScript.kars[i].rigidbody.velocity = CamScript.kars[i].rigidbody.velocity + force * ( explosionMagnitude / magnitude / CamScript.kars[i].rigidbody.mass );
				CamScript.kars[i].rigidbody.angularVelocity = CamScript.kars[i].rigidbody.angularVelocity + Vector3.Cross( force, new Vector3( 0,- 1,0 ) ) * ( explosionMagnitude * 0.1f / magnitude / CamScript.kars[i].rigidbody.mass );
			}
		}
	}
}
