/*
 * Prepares a level for the current game mode and draws immediate-mode GUI buttons that answer to
 * the mouse and to up to eight gamepad cursors. setupLevel resets spin and growth state, then per
 * mode sets the backdrop material, camera position, every kar's lives and whether scores show. The
 * buttons get their state from isHovered, or from the single-owner isHoveredExc or
 * whichButtonIsHovered, as a Vector3: x is 1 when hovered, y is 1 when pressed, and z is the
 * pressing cursor's index plus 0.5, or -1 for the mouse. A press clears that input's anyGamepad or
 * mouseLeftUsed flag, so buttons drawn later in the same pass do not see it, and increments
 * buttonPressNum, which the holdPlus and holdMinus repeat coroutines watch in order to stop.
 * drawSettings lays out a settings panel from these helpers.
 */
using UnityEngine;
using System.Collections;

 public partial class CamScript : MonoBehaviour
{
/// <summary>
/// Mode selection reads the gameMode and currentLevelIndex fields.
/// </summary>
public virtual void setupLevel (int index)
	{
		Debug.Log("SETTING UP LEVEL!");
	

		// Spinning is cleared first, and only showdown on level 6 turns it back on, so no other
		// level inherits spin from the one before.
		levelSpinVel.y = 0;
		levelSpins = false;

		levelParent = null;
		overGrowthRadius = 0;
	
			
			
// A gameMode outside 0 to 4 matches no case, which leaves the backdrop, camera, lives and
// showScores as they were.
switch (gameMode)
{
			
			
			

	
case 0://SHOWDOWN
Debug.Log("Showdown");
// Level 0 gets the sandy material animating at 0.1, ten times the 0.01 speed of every other level.
// Other levels take their cloud texture from levelClouds[currentLevelIndex], so levelClouds needs
// an entry for each index that is used.
if (currentLevelIndex == 0)
{
			bDropInstance.renderer.material = sandyDropMat;
			bDropInstance.animated = true;
			bDropInstance.animSpeed = 0.1f;
		}
else
{
			bDropInstance.renderer.material = standardDropMat;
			bDropInstance.animated = true;
			bDropInstance.animSpeed = 0.01f;
			bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
		}


		if (currentLevelIndex == 6)
			levelSpins = true;

		// Every mode places the camera at the same (0, 600, 500).
		transform.position = new Vector3(0, 600, 500);
		

		

		thisLevel.transform.localScale = new Vector3(1,1,1);

		
		// i is a shared field, not a local, so this loop and the loops below overwrite it.
		for (i = 0; i < kars.Length; i++)
			{
				kars[i].lives = 1;
			}

			showScores = false;
			


		break;


	case 1://FFA
		Debug.Log("FreeForAll");

		titleCard = null;

		

			bDropInstance.renderer.material = standardDropMat;
			bDropInstance.animated = true;
		bDropInstance.animSpeed = 0.01f;
			bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
		
		transform.position = new Vector3(0, 600, 500);
		
		

		
// With victory == 1 each kar gets lifeLimit lives. Otherwise int.MaxValue serves as a count that
// will not run out in play.
if (victory == 1)
for (i = 0; i < kars.Length; i++)

{
			kars[i].lives = lifeLimit;

		}

	else
for (i = 0; i < kars.Length; i++)
	{
		
			kars[i].lives = int.MaxValue;
		
	}

		
		

			showScores = true;
		break;



	case 4://KB
		Debug.Log("KarBall");
		titleCard = null;

		 

		bDropInstance.renderer.material = standardDropMat;
		bDropInstance.animated = true;
		bDropInstance.animSpeed = 0.01f;
			bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
		
		transform.position = new Vector3(0, 600, 500);
		
		
		
			for (i = 0; i < kars.Length; i++)
			
			{
				
					kars[i].lives = int.MaxValue;
				
			}
		
		

			showScores = true;
		break;


	
	
	case 2://KOTH
		Debug.Log("KingOfTheHill");
		titleCard = null;

		
		bDropInstance.renderer.material = standardDropMat;
		bDropInstance.animated = true;
		bDropInstance.animSpeed = 0.01f;
			bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
		
		transform.position = new Vector3(0, 600, 500);
		
		
		
			for (i = 0; i < kars.Length; i++)
			
			{
				
					kars[i].lives = int.MaxValue;
				
			}
		
		

			showScores = true;
		break;




	
	case 3://GAMBLE
		Debug.Log("Gamble");
		titleCard = null;

		
		bDropInstance.renderer.material = standardDropMat;
		bDropInstance.animated = true;
		bDropInstance.animSpeed = 0.01f;
			bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
		
		transform.position = new Vector3(0, 600, 500);
		
		
		
			for (i = 0; i < kars.Length; i++)
			
			{
				
					kars[i].lives = int.MaxValue;
				
			}
		
		

			showScores = true;

		break;



}
		

	}

/// <summary>
/// Worked example: cursor 3 over the rect with anyGamepad[3] set gives (1, 1, 3.5), and callers
/// floor z to 3. The mouse check runs after the loop, so a mouse press in the same pass overwrites
/// z with -1. If two gamepads press together, the higher index writes z last, and both flags are
/// consumed.
/// </summary>
public virtual Vector3 isHovered (Rect rect)
	{
		
		Vector3 whichHovered;
	

	
	whichHovered = new Vector3(0,0,0);

	for (int p = 0; p < 8; p++)
{
	// Each cursor inside the rect sets cursorHovering[p] to 0.5, whether or not it is pressing.
	if (rect.Contains(GUIUtility.ScreenToGUIPoint( cursorPosition[p]	 )))
		{
		
			cursorHovering[p] = 0.5f;
				whichHovered.x = 1;
				if (anyGamepad[p] == true)
				{
					anyGamepad[p] = false;
					whichHovered.y = 1;
					whichHovered.z = p + 0.5f;
				}
			
		}

}


// Input.mousePosition has a bottom-left origin, and Screen.height minus y flips it to the GUI's
// top-left origin before the test.
if (rect.Contains(GUIUtility.ScreenToGUIPoint( new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y ) )))
		{
			whichHovered.x = 1;
			if (mouseLeftUsed == true)
		{
			mouseLeftUsed = false;
			whichHovered.y = 1;
			 whichHovered.z = -1;
		}
		}


return whichHovered;	
	}

/// <summary>
/// Tests only the owner's cursor, ignoring the mouse and the other cursors. z is left at 0, and a
/// hover sets cursorHovering to 0.3 rather than 0.5.
/// </summary>
public virtual Vector3 isHoveredExc (Rect rect, int owner)
	{
		
		Vector3 whichHovered;
	

	
	whichHovered = new Vector3(0,0,0);

	
	if (rect.Contains(GUIUtility.ScreenToGUIPoint( cursorPosition[owner]	 )))
		{
		
			cursorHovering[owner] = 0.3f;
				whichHovered.x = 1;
				if (anyGamepad[owner] == true)
				{
					anyGamepad[owner] = false;
					whichHovered.y = 1;
				}
			
		}



return whichHovered;	
	}

/// <summary>
/// Works like isHoveredExc but also records the pressed gamepad button. The scan of all 20 buttons
/// does not break, so when several are down, gamepadResponsible ends on the highest index. If
/// anyGamepad is set but no button is flagged, y stays 0 and the flag is not consumed.
/// </summary>
public virtual Vector3 whichButtonIsHovered (Rect rect, int owner)
	{
		
		Vector3 whichHovered;
	

	
	whichHovered = new Vector3(0,0,0);

	
	if (rect.Contains(GUIUtility.ScreenToGUIPoint( cursorPosition[owner]	 )))
		{
		
			cursorHovering[owner] = 0.3f;
				whichHovered.x = 1;
				if (anyGamepad[owner] == true)
				{
					 for (int butt = 0; butt < 20; butt ++)
				{
					if (everyGamepadButton[owner,butt] == true)
					{
						gamepadResponsible = butt;
						anyGamepad[owner] = false;
						whichHovered.y = 1;
					
					}
				}
				}
			
		}



return whichHovered;	
	}

	/// <summary>
	/// Anything outside the rect draws only the label. A press draws the exOn texture without a
	/// label and returns true.
	/// </summary>
	public virtual bool ExButton (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		if (hovered.x == 0)
		{
		GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
		// The tooltip is written only while empty, so a control drawn earlier that set it keeps
		// its text.
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
					if (hovered.y == 0)
						{
GUI.DrawTexture(rect, exHover);
						GUI.Label(rect, content, mainSkin.customStyles[15]);
						}
					else
						{
							GUI.DrawTexture(rect, exOn);
							buttonPressNum ++;
								return (true);
						}
		}

	return (false);
	}


/// <summary>
/// gamepadResponsible is written on every call, not just on a press. A call that is not pressed
/// leaves it 0, and a mouse press leaves it -1.
/// </summary>
public virtual bool BotButton (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		gamepadResponsible =  Mathf.FloorToInt(hovered.z);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, iconBot);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, iconBotOn);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
					GUI.DrawTexture(rect, iconBotOn);
					buttonPressNum ++;
					return (true);
		}
		}

	return (false);
	}

/// <summary>
/// Same flow as BotButton, with the gamepad icons.
/// </summary>
public virtual bool GamepadButton (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		gamepadResponsible =  Mathf.FloorToInt(hovered.z);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, iconGamepad);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, iconGamepadOn);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
					GUI.DrawTexture(rect, iconGamepadOn);
					buttonPressNum ++;
					return (true);
		}
		}

	return (false);
	}


/// <summary>
/// Same flow as BotButton, with the key icons.
/// </summary>
public virtual bool KeyButton (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		gamepadResponsible = Mathf.FloorToInt(hovered.z);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, iconKey);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, iconKeyOn);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
					GUI.DrawTexture(rect, iconKeyOn);
					buttonPressNum ++;
					return (true);
		}
		}

	return (false);
	}

	/// <summary>
	/// Like BotButton, but it has a separate addOn texture for the pressed state.
	/// </summary>
	public virtual bool AddButton (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		gamepadResponsible =  Mathf.FloorToInt(hovered.z );

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, addOff);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, addHover);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
					GUI.DrawTexture(rect, addOn);
					buttonPressNum ++;
					return (true);
		}
		}

	return (false);
	}


/// <summary>
/// Only the owner's cursor can hover or press this button, and neither the mouse nor
/// gamepadResponsible is involved.
/// </summary>
public virtual bool ExclusiveButton (Rect rect, GUIContent content, int owner)
	{
		Vector3 hovered = isHoveredExc(rect, owner);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		else
		{
				GUI.DrawTexture(rect, buttonOn);
						buttonPressNum ++;
					return (true);
		}
		}

	return (false);
	}

/// <summary>
/// A press also leaves the owner's pressed button index in gamepadResponsible, taken from
/// whichButtonIsHovered.
/// </summary>
public virtual bool ConfigureButton (Rect rect, GUIContent content, int owner)
	{
		Vector3 hovered = whichButtonIsHovered(rect, owner);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		else
		{
				GUI.DrawTexture(rect, buttonOn);
						buttonPressNum ++;
					return (true);
		}
		}

	return (false);
	}

/// <summary>
/// id &lt; 0 means the mouse. Otherwise the lowest held button of pad id is used, and if none is
/// held, whichButton reaches 20 and the coroutine ends. For example, button 2 on pad 0 polls the
/// input named "2button1". The first increment happens before the first wait. Waits then run 0.5,
/// 0.25, 0.125 and 0.0625 seconds, and 0.05 from then on.
/// </summary>
public virtual IEnumerator holdPlus (int id)
{
			int thisPressed = buttonPressNum;
					float waitLength = 0.5f;
					int whichButton = 0;

if (id >= 0)
{
for (whichButton = 0; whichButton < 20; whichButton ++)
	{
		if (everyGamepadButton[id,whichButton] == true )
		{
			break;

		}
	}
}

Debug.Log("Pressing " + whichButton );

if (whichButton == 20)
	yield break;


// The loop stops when the input is released or when any other button press changes buttonPressNum.
// && binds tighter than ||, so each input path is tested with its own id condition.
while (thisPressed == buttonPressNum && (id < 0 && Input.GetMouseButton(0) || id >= 0 && Input.GetButton("" + whichButton + "button" + (id + 1))))
					{
							if (gambleBetter >= 0 && gambleBetter <= 8)
							{
								// The increment only applies while gambleBetter is between 0 and
								// 8, and it keeps gambleTimes equal to gambleValues.
								gambleTimes[gambleBetter] = gambleValues[gambleBetter] = gambleValues[gambleBetter] + 1;

							Debug.Log(thisPressed + " " + buttonPressNum);
							}

							yield return (new WaitForSeconds(waitLength))	;
						
							 waitLength = Mathf.Max(waitLength * 0.5f, 0.05f);
					}
}

/// <summary>
/// Same repeat scheme as holdPlus, but it decrements.
/// </summary>
public virtual IEnumerator holdMinus (int id)
{
					int thisPressed = buttonPressNum;
 					float waitLength = 0.5f;
					int whichButton = 0;

if (id >= 0)
{
for (whichButton = 0; whichButton < 20; whichButton ++)
	{
		if (everyGamepadButton[id,whichButton] == true )
		{
			break;

		}
	}
}

Debug.Log("Pressing " + whichButton );

if (whichButton == 20)
	yield break;


while (thisPressed == buttonPressNum && (id < 0 && Input.GetMouseButton(0) || id >= 0 && Input.GetButton("" + whichButton + "button" + (id + 1))))
					{
							if (gambleBetter >= 0 && gambleBetter <= 8)
								{
									// This test reads gambleTimes while the decrement works on
									// gambleValues. With targetValue 3 and a value of 6, it steps
									// to 5 and then 4 and stops, so the value does not fall below
									// targetValue + 1 here.
									if (gambleTimes[gambleBetter] <= targetValue + 1)
										yield break;
									gambleTimes[gambleBetter] = gambleValues[gambleBetter] = gambleValues[gambleBetter] - 1;

							Debug.Log(thisPressed + " " + buttonPressNum);
								}

							yield return (new WaitForSeconds(waitLength))	;
						
							 waitLength = Mathf.Max(waitLength * 0.5f, 0.05f);
					}
}

public virtual bool GamblePlus (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[18]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[18]);
		}
		else
		{
						GUI.DrawTexture(rect, buttonOn);
						buttonPressNum ++;

						Debug.Log("Pressed by " + Mathf.FloorToInt(hovered.z)); 

					// buttonPressNum is incremented before the coroutine starts, so the
					// coroutine's snapshot includes this press. In the reverse order, the first
					// check after the wait would see a changed count and stop the repeat.
					StartCoroutine(holdPlus(Mathf.FloorToInt(hovered.z)));


					return (true);
		}
		}

	return (false);
	}


public virtual bool GambleMinus (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[17]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[17]);
		}
		else
		{
						GUI.DrawTexture(rect, buttonOn);
						buttonPressNum ++;
					Debug.Log("Pressed by " + Mathf.FloorToInt(hovered.z)); 
					// Floor of z gives the gamepad index, or -1 when the mouse pressed.
					StartCoroutine(holdMinus(Mathf.FloorToInt(hovered.z)));
					return (true);
		}
		}

	return (false);
	}



/// <summary>
/// Same flow as the other buttons, with a caller-chosen style.
/// </summary>
public virtual bool GUIButton (Rect rect, GUIContent content, GUIStyle style)
	{
		Vector3 hovered = isHovered(rect);

		if (hovered.x == 0)
		{
		GUI.DrawTexture(rect, buttonOff);
		GUI.Label(rect, content, style);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		
		if (hovered.y == 0)
		{
				GUI.DrawTexture(rect, buttonOver);
				GUI.Label(rect, content, style);
		}
		else
		{
		GUI.DrawTexture(rect, buttonOn);
		buttonPressNum ++;
		return (true);
		}
		}
		return (false);
	}

public virtual bool GUIButton (Rect rect, GUIContent content)
	{
		// The literal false selects the bool hiLit overload, not the GUIStyle one.
		return GUIButton (rect,content,false);
	}


/// <summary>
/// No label is drawn, and content only supplies the tooltip. A press always uses the tinted light
/// icon, whatever hiLit is.
/// </summary>
public virtual	bool LevelButton(Rect rect, GUIContent content, bool hiLit)
	{
	Vector3 hovered = isHovered(rect);
	Color flagColour = flagInstance.renderer.material.GetColor("_Colour1");

	if (hovered.x == 0)
			{
				if (hiLit)
				{
			// Each channel is replaced by the inverse of the flag colour, and alpha is left as it
			// was. For example, a flag of (0.2, 0.8, 1) gives a tint of (0.8, 0.2, 0).
			float invCol = 1 - flagColour.r;

			Color colChange = GUI.color;
			colChange.r = invCol;
			GUI.color = colChange;

			invCol = 1 - flagColour.g;

			colChange = GUI.color;
			colChange.g = invCol;
			GUI.color = colChange;

			invCol = 1 - flagColour.b;

			colChange = GUI.color;
			colChange.b = invCol;
			GUI.color = colChange;

			GUI.DrawTexture(rect, underIconLight);
			// Resetting to white keeps the tint off later controls.
			GUI.color = Color.white;
				}
			else

			GUI.DrawTexture(rect, underIconDark);
			}
	else
			{
			if (GUI.tooltip.Length == 0)
				GUI.tooltip = content.tooltip;

			if (hovered.y == 0)
			{
			if (hiLit)
				{
			float invCol = 1 - flagColour.r;

			Color colChange = GUI.color;
			colChange.r = invCol;
			GUI.color = colChange;

			invCol = 1 - flagColour.g;

			colChange = GUI.color;
			colChange.g = invCol;
			GUI.color = colChange;

			invCol = 1 - flagColour.b;

			colChange = GUI.color;
			colChange.b = invCol;
			GUI.color = colChange;

			GUI.DrawTexture(rect, underIconLight);
			GUI.color = Color.white;
				}
			else

			GUI.DrawTexture(rect, underIconMedium);
			}
			else
			{
			float invCol = 1 - flagColour.r;

			Color colChange = GUI.color;
			colChange.r = invCol;
			GUI.color = colChange;

			invCol = 1 - flagColour.g;

			colChange = GUI.color;
			colChange.g = invCol;
			GUI.color = colChange;

			invCol = 1 - flagColour.b;

			colChange = GUI.color;
			colChange.b = invCol;
			GUI.color = colChange;


				GUI.DrawTexture(rect, underIconLight);
		
			GUI.color = Color.white;
				
			buttonPressNum ++;

			return (true);
			}
			}

		return (false);	
	}

	/// <summary>
	/// hiLit marks the selected state, which uses the buttonOn textures and customStyles[16], and
	/// hovering it shows buttonOnHover.
	/// </summary>
	public virtual bool GUIButton (Rect rect, GUIContent content, bool	 hiLit)
	{
		Vector3 hovered = isHovered(rect);

		if (hovered.x == 0)
		{
			if (hiLit)
			{
				GUI.DrawTexture(rect, buttonOn);
				GUI.Label(rect, content, mainSkin.customStyles[16]);
			}
			else
			{
				GUI.DrawTexture(rect, buttonOff);
				GUI.Label(rect, content, mainSkin.customStyles[15]);
			}
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		
		if (hovered.y == 0)
		{
				if (hiLit)
				{
					GUI.DrawTexture(rect, buttonOnHover);
					GUI.Label(rect, content, mainSkin.customStyles[16]);
				}
				else
				{
					GUI.DrawTexture(rect, buttonOver);
					GUI.Label(rect, content, mainSkin.customStyles[15]);
				}
		}
		else
		{
		GUI.DrawTexture(rect, buttonOn);
		GUI.Label(rect, content, mainSkin.customStyles[16]);
		buttonPressNum ++;
		return (true);
		}
		}
		return (false);
	}

/// <summary>
/// Same flow as ExButton, using the big textures and customStyles[14].
/// </summary>
public virtual bool BigButton (Rect rect, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

		if (hovered.x == 0)
		{
			GUI.DrawTexture(rect, bigOff);
			GUI.Label(rect, content, mainSkin.customStyles[14]);
		}
		else
		{
		if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;
		if (hovered.y == 0)
		{
			GUI.DrawTexture(rect, bigHover);
			GUI.Label(rect, content, mainSkin.customStyles[14]);
		}
		else
		{
						GUI.DrawTexture(rect, bigOn);
						buttonPressNum ++;
					return (true);
		}
		}

	return (false);
	}

	/// <summary>
	/// Returns the new state, and callers assign it back. The value is flipped only on a press, and
	/// otherwise it is returned unchanged.
	/// </summary>
	public virtual bool GUIToggle(Rect rect, bool @bool, GUIContent content)
	{
		Vector3 hovered = isHovered(rect);

if (hovered.x == 0)
{
		if (@bool)
		{
		GUI.DrawTexture(rect, buttonOn);
		GUI.Label(rect, content, mainSkin.customStyles[16]);
		}
		else
		{
		GUI.DrawTexture(rect, buttonOff);
		GUI.Label(rect,	content, mainSkin.customStyles[15]);
		}
	
return (@bool);
}

if (GUI.tooltip.Length == 0)
			GUI.tooltip = content.tooltip;

		if (hovered.y == 0)
		{
		if (@bool)
		{
		GUI.DrawTexture(rect, buttonOnHover);
		GUI.Label(rect, content, mainSkin.customStyles[16]);
		}
		else
		{
		GUI.DrawTexture(rect, buttonOver);
		GUI.Label(rect,	content, mainSkin.customStyles[15]);
		}

		return (@bool);
		}

		GUI.DrawTexture(rect, buttonOn);
		GUI.Label(rect, content, mainSkin.customStyles[16]);
		
		buttonPressNum ++;
		
		return (!@bool);
	}



public virtual void drawSettings ()
	{
		drawSettings (true);
	}

public virtual void drawSettings (bool showTitle)
{
	

	// A fully transparent GUI returns early, so the hidden panel's buttons do not consume presses
	// through isHovered.
	if (GUI.color.a == 0)
		return;

	if (showTitle)
	GUI.Box(new Rect(0, 0, 450, 750), "SETTINGS");

	else
		GUI.Box(new Rect(0, 0, 450, 750), "");

	float di;
	di = 0;
	

			
			antiAliasing = GUIToggle(new Rect(25,80,400,80), antiAliasing, new GUIContent("anti aliasing", "Toggle anti aliasing, which makes edges in the game look less pixelated, at the cost of some performance."));

			// The fullscreen row exists only outside the web player. di = 80 shifts every later
			// row down to make room, so the volume row moves from 320 to 400.
			if (Application.isWebPlayer ==	 false)
			{
				isFullScreen = GUIToggle(new Rect(25,80 	*2,400,80), isFullScreen, new GUIContent("fullscreen", "Toggle fullscreen mode - play full screen, or play windowed. It's totally up to you! Wow, huh?"));
				di = 80;
			}



		// Clicking the label sets a volume of 0 to 1, and any other value to 0. The slider beside
		// it then sets the level directly.
		if (GUIButton(new Rect(25,320 + di,200,80), new GUIContent("volume:", "Adjust volume, or click here to toggle it on/off.")))
			if (AudioListener.volume == 0)
				AudioListener.volume = 1;
				else
				AudioListener.volume = 0;
			AudioListener.volume = GUI.HorizontalSlider(new Rect(225, 320 + di,175,80), AudioListener.volume, 0F, 1F);

			
		musicOn = GUIToggle(new Rect(25,400 + di,400,80), musicOn, new GUIContent("music", "Toggle music on or off. I won't be offended. Really."));
		
		
		
		
		// Without the fullscreen row, di is 0 and this row takes that row's place at y = 160. The
		// label click toggles boostOpaq between 0 and 1 in the same way as the volume label.
		if (GUIButton(new Rect(25,160 + di,200,80), new GUIContent("boost meter:", "How visible is each kar's boost meter? All the way right to make it bright, all the way left to make it... uh... <b>le</b>ss? C<b>left</b>? Ber<b>eft</b> of opacity?")))
			if (boostOpaq == 0)
			boostOpaq = 1;

			else
				boostOpaq = 0;
			boostOpaq = GUI.HorizontalSlider(new Rect(225, 160 + di,175,80), boostOpaq, 0F, 1F);
}
}
