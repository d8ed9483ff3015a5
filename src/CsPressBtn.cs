/*
 * Gives a touchable sprite or texture button its pressed and released look, driven by OnTouchDown,
 * OnTouchUp and OnTouchExit messages such as those CsTouchInput sends. Awake records the resting
 * size, colour, child layout and sprite name, and every animation and SpriteReset return to these
 * values. A press stops any running coroutine and starts either a shrink-and-darken animation
 * (isPressedBtn) or a grow animation, and an exit starts the matching return animation. All four
 * coroutines share the per scale factor and step it by changeSpeed each frame, so a reversed
 * animation continues from wherever the previous one stopped.
 */
using UnityEngine;
using System.Collections;

public class CsPressBtn : MonoBehaviour 
{
	private UISprite mySprite;
	private UITexture myTexture;
	private Texture2D originalTexture;
	private Texture2D pressedTexture;

	/// <summary>
	/// Resting sprite name and the name swapped in while pressed, both built in SetSpriteInfo.
	/// </summary>
	string btnName;
	string pressedBtnName;
	
	public bool needResize;
	public bool needChildrenResize;
	public bool donotColorChange;
	public bool isPressedBtn;
	public bool isPressedLabel;
	public bool needLabelColorChange;
	public bool needPressedChildSprite;
	public bool isTexture;

	/// <summary>
	/// True between a press and its exit; OnTouchUp and OnTouchExit ignore touches that never
	/// started a press on this button.
	/// </summary>
	bool isPressed;

	/// <summary>
	/// When set, OnDisable keeps the current pressed or scaled look instead of calling SpriteReset;
	/// Awake clears it, so it only takes effect if set after Awake.
	/// </summary>
	public bool DeactBtn;
	
	/// <summary>
	/// Distance each child is moved down on a press when needPressedChildSprite is set.
	/// </summary>
	public float childPressedPixel;
	/// <summary>
	/// Current scale factor shared by all four coroutines: 1 at rest, down to 0.85 when pressed, up
	/// to 1.15 for the grow animation; changeSpeed is its step per frame.
	/// </summary>
	float per;
	float changeSpeed;

	/// <summary>
	/// Size read at Awake; every animation multiplies it by per and SpriteReset restores it.
	/// </summary>
	int spriteWidth;
	int spriteHeight;	

	Transform label;
	Vector3	labelPos;

	public AudioClip downAudio;
	public AudioClip upAudio;

	/// <summary>
	/// Filled in Awake from the direct children only when needChildrenResize or
	/// needPressedChildSprite is set, replacing any inspector values; index i holds child i's
	/// sprite and its resting width, height, colour and position.
	/// </summary>
	public UISprite[] childrenSprite;
	public int[] childrenSpriteWidth;
	public int[] childrenSpriteHeight;
	public Color[] childrenSpriteColor;
	public Vector3[] childrenSpritePos;

	int childCount;

	UISprite faceBG;

	void Awake()
	{
        // The audio shortcut below and the sound code in OnTouchDown and OnTouchUp use this added
        // AudioSource.
        gameObject.AddComponent("AudioSource");
        DeactBtn = false;
		audio.loop = false;
		audio.playOnAwake = false;
		isPressed = false;
		per = 1.0f;
		changeSpeed = 0.03f;
		// A Rigidbody is added only when none exists yet.
		if(!rigidbody)
		{
			SetRigidbody();
		}
		if(!isTexture)
		{
			SetSpriteInfo();
		}
		else 
		{
			SetTextureInfo();
		}
		// An optional child named faceBg gets its own pressed sprite in ChangeBtnSprite.
		if(transform.FindChild("faceBg"))
			faceBG = transform.FindChild("faceBg").GetComponent<UISprite>();

		if(needChildrenResize || needPressedChildSprite)
		{
			childCount =  transform.childCount;
			childrenSprite = new UISprite[childCount];
			childrenSpriteWidth = new int[childCount];
			childrenSpriteHeight = new int[childCount];
			childrenSpriteColor = new Color[childCount];
			childrenSpritePos = new Vector3[childCount];
			
			// Each direct child must carry a UISprite, or reading its width here fails.
			for(int i=0; i<childCount; i++)
			{
				childrenSprite[i] = transform.GetChild(i).GetComponent<UISprite>();
				childrenSpriteWidth[i] = childrenSprite[i].width;
				childrenSpriteHeight[i] = childrenSprite[i].height;
				childrenSpriteColor[i] = childrenSprite[i].color;
				childrenSpritePos[i] = childrenSprite[i].transform.localPosition; 
			}
		}
	}

	/// <summary>
	/// Kinematic with gravity off, so physics does not move the button.
	/// </summary>
	void SetRigidbody()
	{
		gameObject.AddComponent<Rigidbody>();
		gameObject.GetComponent<Rigidbody>().isKinematic = true;
		gameObject.GetComponent<Rigidbody>().useGravity = false;
	}

	void SetSpriteInfo()
	{
		mySprite = GetComponent<UISprite>();
		btnName = mySprite.spriteName;

		// For example a sprite named bt_ok is shown as bt_ok_pressed while held, so a sprite with
		// that name is what gets looked up.
		pressedBtnName = btnName + "_pressed";

		spriteWidth = mySprite.width;
		spriteHeight = mySprite.height;

		if(isPressedLabel)
		{
			// With isPressedLabel the first child is taken as the label that the press animation
			// moves down and, with needLabelColorChange, recolours.
			label = transform.GetChild(0);
			labelPos = label.localPosition;
		}

	}

	void SetTextureInfo()
	{
		myTexture = GetComponent<UITexture>();
		spriteWidth = myTexture.width;
		spriteHeight = myTexture.height;
		// Kept only when the texture is a Texture2D, since the as cast gives null otherwise; the
		// pressed texture comes only from SetPressedTexture.
		if(myTexture.mainTexture!= null)
			originalTexture = myTexture.mainTexture as Texture2D;


	}

	void OnTouchDown ()
	{
		if(downAudio)
		{
			audio.clip = downAudio;
			// Rewinding to 0 replays the clip from its start even if it is still playing; nothing
			// plays while the AudioSource is disabled.
			audio.time = 0.0f;
			if(GetComponent<AudioSource>().enabled)
				audio.Play();
		}
		
		// Stopping first keeps a return animation from competing with the new one over per; the
		// new one resumes from the current per value.
		StopAllCoroutines();
		
		isPressed = true;
		if(isPressedBtn)
		{
			ChangeBtnSprite();
			StartCoroutine("PressBtnSizeChange");
		}
		else
		{
			// The grow animation uses only mySprite, which is set only for sprite buttons, so a
			// texture button relies on isPressedBtn.
			StartCoroutine("UnpressBtnSizeChange");
		}
	}


	void OnTouchUp ()
	{
		// Only the up sound happens here; the visual return starts in OnTouchExit, which
		// CsTouchInput sends in the same frame after an Ended touch if the button was hit the
		// frame before.
		if(!isPressed)
			return ;
			
		if(upAudio)
		{
			audio.clip = upAudio;
			audio.time = 0.0f;
			if(GetComponent<AudioSource>().enabled)
				audio.Play();
		}
	}

	void OnTouchExit()
	{
		if(!isPressed)
			return ;
		
		// isPressed is cleared before ChangeBtnSprite so that it picks the resting sprite and
		// faceBg name.
		StopAllCoroutines();
		
		isPressed = false;
		if(isPressedBtn)
		{
			ChangeBtnSprite();
			StartCoroutine("PressBtnSizeBack");
		}
		else
		{
			StartCoroutine("UnpressBtnSizeBack");
		}
	}

	/// <summary>
	/// Chooses the pressed or resting image from isPressed, so callers set isPressed first.
	/// </summary>
	void ChangeBtnSprite()
	{
		if(faceBG != null)
		{
			if(isPressed)
				faceBG.spriteName = "bt_face_pressed";
			else 
				faceBG.spriteName = "bt_face";
		}

		if(isTexture)
		{
			if(isPressed)
				myTexture.mainTexture = pressedTexture;
			else
				myTexture.mainTexture = originalTexture;
		}
		else 
		{
			if(isPressed)
				mySprite.spriteName = pressedBtnName;
			else
				mySprite.spriteName = btnName;
		}
		
	}

	/// <summary>
	/// Shrinks toward 0.85 of the resting size, one changeSpeed step per frame: 1.0, 0.97, 0.94,
	/// 0.91, 0.88, then about 0.85. Because per is tested before the step, it can pass 0.85 by
	/// under one step for a frame before the else branch clamps it and ends the loop.
	/// </summary>
	IEnumerator PressBtnSizeChange()
	{
		bool isDone = false;
		float minimum = 0.85f;

		
		if(needPressedChildSprite)
		{
			for(int i=0; i<childCount; i++)
			{
				// Children are offset once from their recorded positions, not every frame.
				childrenSprite[i].transform.localPosition = new Vector3(childrenSpritePos[i].x, childrenSpritePos[i].y - childPressedPixel, childrenSpritePos[i].z);
				
			}
		}


		while(!isDone)
		{
			if(per > minimum)
				per -= changeSpeed;
			else
			{
				per = minimum;
				isDone = true;
			}
						
			// The tint comes from minimum, not per, so it is the same every frame: 1 - (1 - 0.85)
			// * 2 = 0.7, applied in full on the first frame.
			float colorPer = 1.0f - minimum;
			
			colorPer = colorPer * 2;
			
			colorPer = 1.0f - colorPer;
			
			if(!donotColorChange)
			{
				if(!isTexture)
					mySprite.color = new Color(colorPer, colorPer, colorPer);
				else 
					myTexture.color = new Color(colorPer, colorPer, colorPer);
				
			}
			
			if(needLabelColorChange)
			{
				label.GetComponent<UILabel>().color = new Color(colorPer, colorPer, colorPer);
				if(label.childCount != 0)
					label.GetChild(0).GetComponent<UISprite>().color = new Color(colorPer, colorPer, colorPer);
			}

			if(needPressedChildSprite)
			{
				for(int i=0; i<childCount; i++)
				{
					// Children keep their own hue: each resting colour channel is scaled by
					// colorPer, and alpha becomes 1.
					childrenSprite[i].color = new Color(childrenSpriteColor[i].r * colorPer, childrenSpriteColor[i].g * colorPer, childrenSpriteColor[i].b * colorPer);
					
				}
			}
			
			if(needResize)
			{
				if(!isTexture)
				{
					// The cast truncates: a 100 x 40 sprite at per 0.85 becomes 85 x 34.
					mySprite.width = (int)(spriteWidth * per);
					mySprite.height = (int)(spriteHeight * per);
				}
				else 
				{
					myTexture.width = (int)(spriteWidth * per);
					myTexture.height = (int)(spriteHeight * per);
				}
				
				if(needChildrenResize)
				{
					for(int i=0; i<childCount; i++)
					{
						childrenSprite[i].width = (int)(childrenSpriteWidth[i] * per);
						childrenSprite[i].height = (int)(childrenSpriteHeight[i] * per);
					}
				}
				
			}
			
			// The label drops (1 - 0.85) * 100 = 15 units below its resting position; texture
			// buttons skip this.
			if(isPressedLabel)
			{
				if(!isTexture)
					label.localPosition = new Vector3(labelPos.x, labelPos.y - ((1.0f - minimum) * 100.0f), labelPos.z);
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Reverses PressBtnSizeChange: per climbs back to 1 and children return to their recorded
	/// positions. With maximum 1 the tint is 1 - 0 * 2 = 1 and the label offset is 0, so colours
	/// and label are back at rest on the first frame.
	/// </summary>
	IEnumerator PressBtnSizeBack()
	{
		bool isDone = false;
		float maximum = 1.0f;
		
		if(needPressedChildSprite)
		{
			for(int i=0; i<childCount; i++)
			{
				childrenSprite[i].transform.localPosition =childrenSpritePos[i];
			}
		}

		while(!isDone)
		{
			if(per < maximum)
				per += changeSpeed;
			else
			{
				per = maximum;
				isDone = true;
			}
						
			float colorPer = 1.0f - maximum;
			
			colorPer = colorPer * 2;
			
			colorPer = 1.0f - colorPer;

			if(!donotColorChange)
			{
				if(!isTexture)
					mySprite.color = new Color(colorPer, colorPer, colorPer);
			else 
					myTexture.color = new Color(colorPer, colorPer, colorPer);
			}


			if(needLabelColorChange)
			{
				label.GetComponent<UILabel>().color = new Color(colorPer, colorPer, colorPer);
				if(label.childCount != 0)
					label.GetChild(0).GetComponent<UISprite>().color = new Color(colorPer, colorPer, colorPer);
			}

			if(needPressedChildSprite)
			{
				for(int i=0; i<childCount; i++)
				{
					childrenSprite[i].color = new Color(childrenSpriteColor[i].r * colorPer, childrenSpriteColor[i].g * colorPer, childrenSpriteColor[i].b * colorPer);
				}
			}

			if(needResize)
			{
				if(!isTexture)
				{
					mySprite.width = (int)(spriteWidth * per);
					mySprite.height = (int)(spriteHeight * per);
				}
				else
				{
					myTexture.width = (int)(spriteWidth * per);
					myTexture.height = (int)(spriteHeight * per);
				}

				if(needChildrenResize)
				{
					for(int i=0; i<childCount; i++)
					{
						childrenSprite[i].width = (int)(childrenSpriteWidth[i] * per);
						childrenSprite[i].height = (int)(childrenSpriteHeight[i] * per);
					}
				}
			}
			
			if(isPressedLabel)
			{
				if(!isTexture)
					label.localPosition = new Vector3(labelPos.x, labelPos.y - ((1.0f - maximum) * 100.0f), labelPos.z);
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Grows the sprite to 1.15 of its size with a tint of 1 - 0.15 * 2 = 0.7, so a 100 x 40 sprite
	/// ends near 115 x 46 and greyed.
	/// </summary>
	IEnumerator UnpressBtnSizeChange()
	{
		bool isDone = false;
		float maximum = 1.15f;
		
		while(!isDone)
		{
			if(per < maximum)
				per += changeSpeed;
			else
			{
				per = maximum;
				isDone = true;
			}
			
	
			float colorPer = maximum - 1.0f;
			colorPer = colorPer * 2;
			colorPer = 1.0f - colorPer;
			
			if(!donotColorChange)
				mySprite.color = new Color(colorPer, colorPer, colorPer);

			if(needLabelColorChange)
			{
				label.GetComponent<UILabel>().color = new Color(colorPer, colorPer, colorPer);
				if(label.childCount != 0)
					label.GetChild(0).GetComponent<UISprite>().color = new Color(colorPer, colorPer, colorPer);
			}
			
			if(needResize)
			{
				mySprite.width = (int)(spriteWidth * per);
				mySprite.height = (int)(spriteHeight * per);
				if(needChildrenResize)
				{
					for(int i=0; i<childCount; i++)
					{
						childrenSprite[i].width = (int)(childrenSpriteWidth[i] * per);
						childrenSprite[i].height = (int)(childrenSpriteHeight[i] * per);
					}
				}
				
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Shrinks back to 1 from wherever per was left; minimum 1 gives a tint of 1, so the sprite
	/// colour is white again on the first frame.
	/// </summary>
	IEnumerator UnpressBtnSizeBack()
	{
		bool isDone = false;
		float minimum = 1.0f;
		
		while(!isDone)
		{
			if(per > minimum)
				per -= changeSpeed;
			else
			{
				per = minimum;
				isDone = true;
			}
			
			float colorPer = minimum - 1.0f;
			colorPer = colorPer * 2;
			colorPer = 1.0f - colorPer;

			if(!donotColorChange)
				mySprite.color = new Color(colorPer, colorPer, colorPer);

			if(needLabelColorChange)
			{
				label.GetComponent<UILabel>().color = new Color(colorPer, colorPer, colorPer);
				if(label.childCount != 0)
					label.GetChild(0).GetComponent<UISprite>().color = new Color(colorPer, colorPer, colorPer);
			}
			
			if(needResize)
			{
				mySprite.width = (int)(spriteWidth * per);
				mySprite.height = (int)(spriteHeight * per);
				if(needChildrenResize)
				{
					for(int i=0; i<childCount; i++)
					{
						childrenSprite[i].width = (int)(childrenSpriteWidth[i] * per);
						childrenSprite[i].height = (int)(childrenSpriteHeight[i] * per);
					}
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Puts every recorded property back at once and sets per to 1, so the next press animates from
	/// rest.
	/// </summary>
	void SpriteReset()
	{
		// A button disabled while held gets its unpressed texture and face background back.
		if(isPressed && isPressedBtn)
		{
			isPressed = false;
			ChangeBtnSprite();
		}

		if(!isTexture)
		{
			// Only a sprite button gets its image name reset here; a texture button's image
			// changes back only through ChangeBtnSprite above.
			mySprite.spriteName = btnName;
			mySprite.color = new Color(1.0f, 1.0f, 1.0f);
			mySprite.width = spriteWidth;
			mySprite.height = spriteHeight;
		}
		else
		{
			myTexture.color = new Color(1.0f, 1.0f, 1.0f);
			myTexture.width = spriteWidth;
			myTexture.height = spriteHeight;
		}

		if(needChildrenResize)
		{
			for(int i=0; i<childCount; i++)
			{
				childrenSprite[i].width = childrenSpriteWidth[i];
				childrenSprite[i].height = childrenSpriteHeight[i];
			}
		}
		if(needPressedChildSprite)
		{
			for(int i=0; i<childCount; i++)
			{
				childrenSprite[i].transform.localPosition = childrenSpritePos[i];
				childrenSprite[i].color = childrenSpriteColor[i];
			}
		}
		if(label != null)
		{
			label.localPosition = labelPos;
			if(needLabelColorChange)
			{
				label.GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
				if(label.childCount != 0)
					label.GetChild(0).GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			}
		}
		isPressed = false;
		per = 1.0f;
	}

	/// <summary>
	/// Runs whenever the button is disabled, so a button hidden mid-press comes back at rest unless
	/// DeactBtn is set.
	/// </summary>
	void OnDisable()
	{
		if(DeactBtn)
			return ;
		SpriteReset();
	}

	/// <summary>
	/// Current scale factor, for example 0.85 when fully pressed.
	/// </summary>
	public float GetPer()
	{
		return per;
	}

	/// <summary>
	/// Replaces the resting texture that ChangeBtnSprite puts back on release.
	/// </summary>
	public void SetOriginalTexture(Texture2D tex)
	{
		originalTexture = tex;
	}

	/// <summary>
	/// Texture shown while a texture button with isPressedBtn is held; until this is called, a
	/// press sets mainTexture to null.
	/// </summary>
	public void SetPressedTexture(Texture2D tex)
	{
		pressedTexture = tex;
	}
}
