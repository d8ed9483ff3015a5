/*
 * Shows one character at a time, either this object itself (index 0) or a clone of a prefab from
 * characters, and runs a start, talk and end cycle on it. ActiveChar (through PlayAnim) or
 * initAnim sets up a clone's start animation and face, then calAnimTime waits one start-clip
 * length and WaitStartAnim switches to talk and calls FaceTalk, which starts the audio,
 * EndPlayVoice and CheckVoice. CheckVoice reads the audio level each frame to drive faces or mouth
 * until EndPlayVoice sets isEndVoice, switches to the end animation and starts checkEnd, which
 * clears isPlaying after one end-clip length. Face changes go through the IfacialBehavior picked
 * in Awake.
 */
using UnityEngine;
using System.Collections;

public class CsContiManager : MonoBehaviour
{
	public Texture2D defualtBackground;
	/// <summary>
	/// Prefabs by character index. ActiveChar does not instantiate element 0, because index 0 means
	/// this object itself. The animator, face and thumbnail arrays below are read with the same
	/// index.
	/// </summary>
	public GameObject[] characters = new GameObject[ 11 ];

	public int index;								// 0 : origin character 1 : other character
	/// <summary>
	/// Index of the character now shown. ActiveChar returns early when asked for it again, and
	/// ActBG, DeactBG and checkEnd look up the bg and BGM lists with it.
	/// </summary>
	public int saveCharIndex;
	public int accessIndex;
	public RuntimeAnimatorController[] startAnim = new RuntimeAnimatorController[ 11 ];	// Animator Controller for start wait

	public RuntimeAnimatorController[] talkAnim = new RuntimeAnimatorController[ 11 ];	// Animator Controller for talk

	public RuntimeAnimatorController[] endAnim = new RuntimeAnimatorController[ 11 ];		// Animator Controller for end anim

	private int bgObjCount;

	/* mouth loop */
	public int[] molf;

	/* bgm anim index */
	public int[] bgmIndex;
	/// <summary>
	/// Character indices whose clone's CsBgControl is toggled by ActBG and DeactBG.
	/// </summary>
	public int[] bgIndex;
	/// <summary>
	/// Indices reported by IsResizeBgIndex.
	/// </summary>
	public int[] resizeIndex;

	// Face Controller
	public tk2dSpriteAnimation[] startFaces = new tk2dSpriteAnimation[ 11 ];
	/// <summary>
	/// For index 0, talkFaces[0] and startFaces[0] become normalCharFace's library. For clones of
	/// BANC characters, the entries go to ChangeFace.
	/// </summary>
	public tk2dSpriteAnimation[] talkFaces = new tk2dSpriteAnimation[ 11 ];
	public tk2dSpriteAnimation[] endFaces = new tk2dSpriteAnimation[ 11 ];

	/// <summary>
	/// Read after the voice ends: 1 sets charFace's clip to play once, 2 sets both eyes, and 3 sets
	/// the mouth and both eyes. Other values change nothing. ActiveChar resets it to 0.
	/// </summary>
	public int faceCount;

	public float localPosY;
	public float dummyPosY;
	public bool talkMotion;

	private GameObject dummy;
	/// <summary>
	/// The object being animated: this object for index 0, otherwise a clone that this component
	/// destroys on the next character switch.
	/// </summary>
	public GameObject saveChar;

	public tk2dSpriteAnimator charFace;
	public tk2dSpriteAnimator charMouth;
	public tk2dSpriteAnimator charLEye;
	public tk2dSpriteAnimator charREye;
	/// <summary>
	/// Face animator of this object, used when index is 0.
	/// </summary>
	public tk2dSpriteAnimator normalCharFace;

	public Texture2D[] thumImg = new Texture2D[ 11 ];
	public Texture2D[] pressedThumImg = new Texture2D[ 11 ];
	public string[] moodTxt = new string[ 11 ];

	/// <summary>
	/// Seconds of voice that EndPlayVoice waits before it waits for the talk loop to finish.
	/// </summary>
	public float recordedTime;
	/// <summary>
	/// Start-clip length from calAnimTime, used as the delay before WaitStartAnim.
	/// </summary>
	private float animDelay;

	public CsAppManager appManager;
	private Animator saveCharAnim;
	/// <summary>
	/// Animator of this object, fetched again in calAnimTime and EndPlayVoice before use.
	/// </summary>
	private Animator normalCharAnim;

	/// <summary>
	/// Ends the CheckVoice loop when true. PlayAnim and EndPlayVoice set it, and CheckVoice clears
	/// it when it starts.
	/// </summary>
	public bool isEndVoice;
	/// <summary>
	/// Set by PlayMouth and cleared by StopMouth, so only one mouth play runs per clip length.
	/// </summary>
	private bool isPlayMouth;
	/// <summary>
	/// Limits a face change to one per loud spell; it is cleared once the face clip stops playing.
	/// </summary>
	private bool isPlayFace;

	public UILabel voice;
	public UILabel voice2;

	// Facial System
	public CsFacialController sdFace;

	/// <summary>
	/// SD counterparts of the face arrays, used when the character type is SD_Character.
	/// </summary>
	public CsFacialController[] startFacesSD = new CsFacialController[ 11 ];
	public CsFacialController[] talkFacesSD = new CsFacialController[ 11 ];
	public CsFacialController[] endFacesSD = new CsFacialController[ 11 ];

	/// <summary>
	/// Set in Awake from the character type. With any other type it stays null, and the face
	/// methods below cannot be used.
	/// </summary>
	private IfacialBehavior facialBehavior;

	/// <summary>
	/// True from a clone's setup until checkEnd has waited out the end clip; returned by IsPlaying.
	/// </summary>
	private bool isPlaying = false;

	private void Awake()
	{
		if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.BANC_Character )
		{
			facialBehavior = new BancFace( transform );
		}
		if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.SD_Character )
		{
			facialBehavior = new SDFace( transform );
		}
	}

	private void Start()
	{
		saveCharIndex = 0;

		// saveChar starts as this object, so the first switch to a clone releases it instead of
		// destroying it.
		saveChar = gameObject;
		dummy = gameObject;

		// Needs an active object named UI_Manager that holds a CsAppManager.
		appManager = GameObject.Find( "UI_Manager" ).GetComponent<CsAppManager>();
		appManager.SetBG( defualtBackground );

		normalCharAnim = dummy.GetComponent<Animator>();
	}

	public void PlayAnim( string name )
	{
		// The pending start wait and this object's coroutines (EndPlayVoice, checkEnd) are stopped
		// first, so the old cycle cannot switch the new character's animation.
		CancelInvoke( "WaitStartAnim" );
		StopAllCoroutines();

		// Lets a CheckVoice loop running on another component leave at its next frame.
		isEndVoice = true;
		appManager = GameObject.Find( "UI_Manager" ).GetComponent<CsAppManager>();
		appManager.AudioStop();

		// The index is the text after the fifth character: a five-character prefix plus "3" gives
		// 3. A shorter name, or a rest that is not digits, throws.
		index = int.Parse( name.Substring( 5 ) );

		ActiveChar( index );
		appManager.SetContiTime( index );
	}

	// preset

	public void ActiveChar( int charIndex )
	{
		// Swaps the shown character and sets up its start animation and face. Index 0 brings back
		// this object and resets its CsAnimatorManager. Any other index destroys the previous
		// clone and instantiates characters[charIndex]. Only the clone path schedules calAnimTime.
		appManager.ResetPhotoAnim();

		faceCount = 0;

		// Asking for the character already shown changes nothing more here; PlayAnim still calls
		// SetContiTime.
		if( saveCharIndex == charIndex )
		{
			return;
		}	
		
		// This object is only released, not destroyed; a previous clone is destroyed.
		if( saveChar == gameObject )
		{
			saveChar = null;
		}
		else
		{
			Destroy( saveChar );
		}
		
		if( charIndex == 0 )
		{
			saveChar = gameObject;
		}
		else
		{
			saveChar =  Instantiate( characters[ charIndex ] ) as GameObject;
		}


		// Stops the previous end wait so it cannot clear isPlaying or start EndBGM for the new
		// character.
		StopCoroutine("checkEnd");

		if( charIndex != 0 )
		{
			isPlaying = true;

			/* 오리지날 컨티와 비교시에는 꼭 해줘야 한다. */
			if( saveCharIndex == 0 )
			{
				GetComponent< CsAnimatorManager >().StopAllCoroutines();
				GetComponent< CsAnimatorManager >().CancelInvokeAll();
			}

			/* Character Change */
			saveChar.transform.parent = appManager.transform;
			// This object is moved out of view while the clone is shown; the index 0 path puts it
			// back at y -490.
			transform.localPosition = new Vector3( 0, 3000, 0 );
			appManager.DeactBG();
			appManager._refresh_shader( saveChar );

			// change animation.
			saveChar.GetComponent<Animator>().runtimeAnimatorController = startAnim[ charIndex ];
			GetComponent< CsAnimatorManager >().enabled = false;

			// change rotation.
			saveChar.transform.rotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, 0.0f ) );

			// change OrthoCamera Clear Flags.
			Camera[] cams = saveChar.GetComponentsInChildren<Camera>();

			// Every camera draws over what is behind it. Of the first two, the one with lower
			// depth is hidden: depths 1 and 0 hide cams[1], and equal depths hide cams[0].
			int camCounts = cams.Length;
			for( int i = 0; i < camCounts; i ++ )
			{
				cams[ i ].clearFlags = CameraClearFlags.Depth;
			}

			if( camCounts >= 2 )
			{
				if( cams[ 0 ].depth > cams[ 1 ].depth )
				{
					cams[ 1 ].gameObject.SetActive( false );
				}
				else
				{
					cams[ 0 ].gameObject.SetActive( false );
				}
			}

			// Change Default Face
			GetFace();
			if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.BANC_Character )
			{
				ChangeFace( startFaces[ charIndex ] );
			}
			if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.SD_Character )
			{
				ChangeFace( startFacesSD[ charIndex ] );
			}

			// Chage Etc Character's specialFace
			if( saveChar.GetComponent<CsExtraFacialList>() )
			{
				saveChar.GetComponent<CsExtraFacialList>().ExtraStartFace();
			}

			// Updated before DeactBG, which looks up the new index in bgIndex.
			saveCharIndex = charIndex;
			if( appManager.album.isBg )
			{
				DeactBG();
			}

			//resize
			appManager.UiCameraLayerForResize( false );
		}
		else
		{
			transform.localPosition = new Vector3( 0, -490, 0 );
			appManager.ActBG();

			// checkEnd was stopped above, so it cannot clear isPlaying for the clone any more.
			isPlaying = false;

			// Pending plays, talk waits and coroutines of this object's animator manager are
			// cleared before it is given ChangeAnim(9).
			GetComponent< CsAnimatorManager >().CancelInvoke( "PlayNextAnim" );
			GetComponent< CsAnimatorManager >().CancelInvoke( "WaitTalk" );

			GetComponent< CsAnimatorManager >().StopAllCoroutines();
			GetComponent< CsAnimatorManager >().isTalk = false;
			
			GetComponent< CsAnimatorManager >().ChangeAnim( 9 );

			saveCharIndex = charIndex;
			// Here the app's background is hidden, not the clone's.
			if( appManager.album.isBg )
			{
				appManager.DeactBG();
			}

			//resize
			appManager.UiCameraLayerForResize( true );

			return;
		}


		// Characters in the BGM list get full BGM volume when the clone has a CsSoundManager.
		if( IsBgmIndex( saveCharIndex ) )
		{
			if( GetSoundManager() )
			{
				GetSoundManager().SetBGMVolume( 1 );
			}
		}

		// Runs on a later frame, so the length is read after the Animator has run with the new
		// controller.
		Invoke( "calAnimTime", 0.0001f );
	}

	/// <summary>
	/// Restarts the cycle on the character already shown without swapping objects, so saveChar must
	/// already be the clone for charIndex when charIndex is nonzero. Index 0 resets this object's
	/// CsAnimatorManager instead and returns.
	/// </summary>
	public void initAnim( int charIndex )
	{
		appManager.ResetPhotoAnim();
		
		if( charIndex != 0 )
		{
			isPlaying = true;

			appManager.InvisibleController();

			// The old cycle is stopped before setup, as in PlayAnim.
			StopAllCoroutines();
			CancelInvoke( "WaitStartAnim" );
			CancelInvoke( "calAnimTime" );
			
			isEndVoice = true;
			
			/* Character Change */
			saveChar.transform.parent = appManager.transform;
			transform.localPosition = new Vector3( 0, 3000, 0 );
			appManager.DeactBG();
			appManager._refresh_shader( saveChar );

			// change animation.
			if( saveChar.GetComponent<Animator>().runtimeAnimatorController.name == startAnim[ charIndex ].name )
			{
				// Clearing the controller and then assigning the same one makes the Animator take
				// it afresh.
				saveChar.GetComponent<Animator>().runtimeAnimatorController = null;
				saveChar.GetComponent<Animator>().runtimeAnimatorController = startAnim[ charIndex ];
			}
			else
			{
				saveChar.GetComponent<Animator>().runtimeAnimatorController = startAnim[ charIndex ];
			}

			// change OrthoCamera Clear Flags.
			saveChar.GetComponentInChildren<Camera>().clearFlags = CameraClearFlags.Depth;

			// Change Default Face
			GetFace();
			// The talk face is applied and then the start face, which leaves the start face shown.
			if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.BANC_Character )
			{
				ChangeFace( talkFaces[ charIndex ] );
				ChangeFace( startFaces[ charIndex ] );
			}
			if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.SD_Character )
			{
				ChangeFace( talkFacesSD[ charIndex ] );
				ChangeFace( startFacesSD[ charIndex ] );
			}
			
			// Chage Etc Character's specialFace
			if( saveChar.GetComponent<CsExtraFacialList>() )
			{
				saveChar.GetComponent<CsExtraFacialList>().ExtraStartFace();
			}

			saveCharIndex = charIndex;
			if( appManager.album.isBg )
			{
				DeactBG();
			}
		}
		else
		{
			// Disabling and enabling runs any OnDisable and OnEnable that the manager defines.
			GetComponent< CsAnimatorManager >().enabled = false;
			GetComponent< CsAnimatorManager >().enabled = true;
			transform.localPosition = new Vector3( 0, -490, 0 );
			appManager.ActBG();

			GetComponent< CsAnimatorManager >().StopAllCoroutines();

			GetComponent< CsAnimatorManager >().CancelInvoke( "PlayNextAnim" );
			GetComponent< CsAnimatorManager >().CancelInvoke( "WaitTalk" );
			GetComponent< CsAnimatorManager >().CancelInvoke( "calAnimTime" );
			GetComponent< CsAnimatorManager >().isTalk = false;
			GetComponent< CsAnimatorManager >().ChangeAnim( 9 );
			saveCharIndex = charIndex; // 0
			if( appManager.album.isBg )
			{
				appManager.DeactBG();
			}
			return;
		}

		if( IsBgmIndex( charIndex ) )
		{
			// Here the volume change also needs the BGM toggle on.
			if(appManager.BGM.isBgm == true )
			{
				if( GetSoundManager() )
				{
					GetSoundManager().SetBGMVolume( 1 );
				}
			}
		}

		Invoke( "calAnimTime", 0.05f );
	}

	/// <summary>
	/// Converts the current state's length to animation frames and back, which keeps the length,
	/// and waits that long before talking. Example at animFrame 30 with 2.5 s: 0.5/(1/30)=15, plus
	/// 2*30=60 gives 75 frames, times 1/30 gives 2.5 s.
	/// </summary>
	public void calAnimTime()
	{
		float animClipTime;

		// Length in seconds of layer 0's current state, from this object for index 0 or from the
		// clone otherwise.
		if( index == 0 )
		{
			normalCharAnim = gameObject.GetComponent<Animator>();
			animClipTime = normalCharAnim.GetCurrentAnimatorStateInfo(0).length;	// second
		}
		else
		{
			animClipTime = saveChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;	// second
		}

		int tempAnimTime = (int)animClipTime; 

		animClipTime = animClipTime - tempAnimTime;
		animClipTime = animClipTime / ( 1f / appManager.animFrame );
		animClipTime = animClipTime + ( tempAnimTime * appManager.animFrame );
		animClipTime = animClipTime *( 1f / appManager.animFrame );

		animDelay = animClipTime;
		
		appManager.SetPos(0);

		// Only one start wait stays pending.
		CancelInvoke( "WaitStartAnim" );
		Invoke( "WaitStartAnim", animDelay );
	}
	
	/// <summary>
	/// Switches a clone to its talk controller. For molf indices it also stops the Animator until
	/// CheckVoice turns it back on. Index 0 only starts talking.
	/// </summary>
	private void WaitStartAnim()
	{
		if( index != 0 )
		{
			saveChar.GetComponent<Animator>().runtimeAnimatorController = talkAnim[ index ];

			for( int i = 0; i < molf.Length; i ++ )
			{
				if( index == molf[ i ] )
				{
					saveChar.GetComponent<Animator>().enabled = false;
				}
			}
		}

		FaceTalk();
	}

	public void FaceTalk()
	{
		appManager = GameObject.Find( "UI_Manager" ).GetComponent<CsAppManager>();

		// In selectEffect the music path starts; otherwise the recorded audio plays from its
		// beginning.
		if( appManager.GetState() == CsAppManager.State.selectEffect )
		{
			appManager.OnMusicStart();
		}
		else
		{
			appManager.audio.time = 0;

			appManager.AudioPlay();
		}

		// Started on this object, so PlayAnim's StopAllCoroutines ends it.
		StartCoroutine( EndPlayVoice( recordedTime ) );
		
		// CheckVoice runs on the component GetContiManager returns, and not at all when it returns
		// none; isEndVoice stops it there.
		if( appManager.GetContiManager() )
		{
			appManager.GetContiManager().StartCoroutine( CheckVoice( index ) );
		}
	}

	/// <summary>
	/// Drives faces from the audio level each frame until isEndVoice is set. Levels above 0.3 count
	/// as loud: index 0 plays talkFaces[0] once, molf indices schedule PlayMouth, and others switch
	/// to their talk face once per loud spell. When quiet, a finished talk clip clears isPlayFace,
	/// so the next loud frame switches again.
	/// </summary>
	IEnumerator CheckVoice( int index )
	{
		isEndVoice = false;
		isPlayMouth = false;
		isPlayFace = false;
		
		appManager = GameObject.Find( "UI_Manager" ).GetComponent<CsAppManager>();

		if( index != 0 )
		{
			for( int i = 0; i < molf.Length; i ++ )
			{
				if( index == molf[ i ] )
				{
					// Undoes WaitStartAnim's disable for molf indices.
					saveChar.GetComponent<Animator>().enabled = true;
				}
			}
		}

		isEndVoice = false;

		while( !isEndVoice )
		{
			float micLevel = 0;
			
			if( appManager.GetState() == CsAppManager.State.selectEffect )
			{
				// The level is sampled at the playback position: GetPos in selectEffect, the audio
				// time otherwise.
				micLevel = appManager.GetMicLevel( appManager.GetPos() );
			}
			else
			{
				micLevel = appManager.GetMicLevel( appManager.GetAudioTime() );
			}

			if( micLevel > 0.3f )
			{
				if( index == 0 )
				{
					if( !isPlayFace )
					{
						isPlayFace = true;
						
						normalCharFace.Library = talkFaces[0];
						normalCharFace.Play( normalCharFace.Library.clips[ 0 ] );
						normalCharFace.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
					}
				}
				else
				{
					// differCheck counts molf entries unequal to index, so a value equal to
					// molf.Length means index is not listed. With molf {2, 5}, index 3 gives 2
					// (face path) and index 5 gives 1 (mouth path).
					int differCheck = 0;
					for( int i = 0; i < molf.Length; i ++ )
					{
						if( index == molf[ i ] )
						{
							if( !isPlayMouth )
							{
								// Deferred and gated by isPlayMouth, so it starts once per clip
								// length.
								Invoke( "PlayMouth", 0.001f );
							}
						}
						else
						{
							differCheck += 1;
						}
					}

					if( differCheck == molf.Length )
					{					
						if( !isPlayFace )
						{
							isPlayFace = true;

							if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.BANC_Character )
							{
								ChangeFace( talkFaces[ index ] );
							}
							if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.SD_Character )
							{
								ChangeFace( talkFacesSD[ index ], false );
							}

							// Chage Etc Character's specialFace
							if( saveChar.GetComponent<CsExtraFacialList>() )
							{
								saveChar.GetComponent<CsExtraFacialList>().ExtraTalkFace();
							}

							MakePlayOnce();
						}

						// The SD face goes on with a clip that is already playing, so it is played on each loud frame.
						if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.SD_Character )
						{
							isPlayFace = false;
						}
					}
				}
			}
			else
			{
				if( index == 0 )
				{
					// Once the talk clip has ended, the start face loops again, and Play is called
					// again on each quiet frame.
					if( !normalCharFace.IsPlaying( normalCharFace.Library.clips[ 0 ] ) )
					{
						isPlayFace = false;
					}

					if( !isPlayFace )
					{
						normalCharFace.Library = startFaces[ 0 ];
						normalCharFace.Play( normalCharFace.Library.clips[ 0 ] );
						normalCharFace.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
					}
				}
				else
				{
					int differCheck = 0;
					for( int i = 0; i < molf.Length; i ++ )
					{
						if( index != molf[ i ] )
						{
							differCheck += 1;
						}
					}

					if( differCheck == molf.Length )
					{
						// Skipped when charFace is not set.
						if( charFace != null )
						{
							if( !charFace.IsPlaying( charFace.Library.clips[ 0 ] ) )
							{
								isPlayFace = false;
							}
						}
					}
				}
			}

			yield return null;
		}

		// After the voice, looping clips are set to play once so they stop at their end.
		if( index == 0 )
		{
			normalCharFace.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
		}
		else
		{

			int differCheck = 0;
			for( int i = 0; i < molf.Length; i ++ )
			{
				if( index == molf[ i ] )
				{
					saveChar.GetComponent<Animator>().enabled = true;
				}
				else
				{
					differCheck += 1;
				}
			}

			if( differCheck == molf.Length )
			{
				if( faceCount == 1 )
				{
					charFace.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
				}
				else if( faceCount == 2 )
				{
					charLEye.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
					charREye.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
				}
				else if( faceCount == 3 )
				{
					charMouth.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
					charLEye.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
					charREye.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
				}
			}
		}
	}

	/// <summary>
	/// Plays the mouth motion of a molf clone. It blocks another play until one clip length,
	/// converted as in calAnimTime, has passed.
	/// </summary>
	void PlayMouth()
	{
		isPlayMouth = true;
		// Finds the clone again by the name Instantiate gives it: the prefab name plus "(Clone)".
		saveChar = GameObject.Find( characters[ index ].name + "(Clone)" );
		
		float animClipTime = saveChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;	// second
		int tempAnimTime = (int)animClipTime; 

		animClipTime = animClipTime - tempAnimTime;
		animClipTime = animClipTime /( 1f / appManager.animFrame );
		animClipTime = animClipTime + ( tempAnimTime * appManager.animFrame );
		animClipTime = animClipTime *( 1f / appManager.animFrame );

		saveChar.GetComponent<Animator>().Play( string.Empty );
		// Blocks a new mouth trigger until one clip length has passed.
		Invoke( "StopMouth", animClipTime );
	}

	void StopMouth()
	{
		isPlayMouth = false;
	}

	/*
		Wait to Finish the voice clip.
	 */

	public IEnumerator EndPlayVoice( float recordedTime )
	{
		// After the recording time, waits for the current loop of the talk state to end:
		// normalizedTime 2.4 gives 2, so it waits until 3.0.
		yield return new WaitForSeconds( recordedTime );

		int lastLoofState = (int)saveChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;

		while( saveChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < lastLoofState + 1 )
		{
			yield return null;
		}		

		isEndVoice = true;

		if( index == 0 )
		{
			normalCharAnim = gameObject.GetComponent<Animator>();
			normalCharAnim.runtimeAnimatorController = endAnim[0];
		}
		else
		{
			saveChar.GetComponent<Animator>().runtimeAnimatorController = endAnim[ index ];
		}

		appManager.AudioStop();
		
		if( index == 0 )
		{
			normalCharFace.Library = startFaces[ 0 ];
			normalCharFace.Play( normalCharFace.Library.clips[ 0 ] );
		}
		else
		{
			// Change to default Face
			if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.BANC_Character )
			{
				ChangeFace( endFaces[ index ] );
			}
			if( GetComponent<CsAnimatorManager>().characterType == CsAnimatorManager.CharacterType.SD_Character )
			{
				ChangeFace( endFacesSD[ index ] );
			}

			// Chage Etc Character's specialFace
			if( saveChar.GetComponent<CsExtraFacialList>() )
			{
				saveChar.GetComponent<CsExtraFacialList>().ExtraEndFace();
			}
		}

		// Started by name so ActiveChar's StopCoroutine("checkEnd") can stop it.
		StartCoroutine("checkEnd");
	}

	// off sound Manager.

	IEnumerator checkEnd()
	{
		// Waiting one frame lets the end controller's state become current before its length is
		// read.
		yield return null;

		float animTime = saveChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;	// second
		int interger = (int)animTime; 

		animTime = animTime - interger;
		animTime = animTime /( 1f / appManager.animFrame );
		animTime = animTime + ( interger * appManager.animFrame );
		animTime = animTime *( 1f / appManager.animFrame );

		yield return new WaitForSeconds( animTime );
	
		isPlaying = false;


		// Characters in the BGM list need a CsSoundManager on saveChar here.
		if( IsBgmIndex( saveCharIndex ) )
		{
			GetSoundManager().StartCoroutine("EndBGM");
		}

		// Controls come back after the end clip for clones with a CsResizeController, except while
		// sharing.
		if( saveChar.GetComponent<CsResizeController>() )
		{
			if ( appManager.GetState() != CsAppManager.State.share ) {
				appManager.ActController();
			}
		}

		// Logged-in users on the animation select screen get the lock popup when a nonzero
		// selection's button shows its donotAccess child.
		if ( appManager.IsLogin ()) {
			if ( appManager.animationSelect.savedIndex != 0 ) {
				CsAppManager.State state = appManager.GetState();
				if (( appManager.animationSelect.selectSceneBtn.FindChild("donotAccess").gameObject.activeSelf ) && (state == CsAppManager.State.selectAnimation)) {
					appManager.popUpManager.CheckLockPopUp();
				}
			}
		}
	}

	public tk2dSpriteAnimator ReturnFace()
	{
		return normalCharFace;
	}

	public GameObject GetsaveChar()
	{
		return saveChar;
	}

	public void SetSaveCharIndex( int index )
	{
		saveCharIndex = index;
	}

	public Texture2D GetThumnailTexture( int index )
	{
		return thumImg[ index ];
	}
	public Texture2D GetPressedThumnailTexture( int index )
	{
		return pressedThumImg[ index ];
	}

	public string GetThumnailText( int index )
	{
		return moodTxt[ index ];
	}
	
	/// <summary>
	/// Length of thumImg: 11 unless it is set otherwise in the Inspector.
	/// </summary>
	public int GetThumnailSize()
	{
		return thumImg.Length;
	}

	/* cutomBG */
	public void ActBG()
	{
		// Acts only for bgIndex characters whose saveChar has a CsBgControl. It looks them up by
		// saveCharIndex, so it follows the last switch.
		if( IsCustomBgIndex( saveCharIndex ) )
		{
			if( saveChar.GetComponent<CsBgControl>() )
			{
				saveChar.GetComponent<CsBgControl>().ActBG();
			}
		}
	}
	
	public void DeactBG()
	{
		if( IsCustomBgIndex( saveCharIndex ) )
		{
			if( saveChar.GetComponent<CsBgControl>() )
			{
				saveChar.GetComponent<CsBgControl>().DeactBG();
			}
		}
	}

	/// <summary>
	/// Linear search; an empty list gives false.
	/// </summary>
	public bool IsBgmIndex( int _index )
	{
		for( int i = 0; i < bgmIndex.Length; i ++ )
		{
		   if( bgmIndex[ i ] == _index )
			{
				return true;
			}	
		}

		return false;
	}
	
	/// <summary>
	/// Same search over bgIndex.
	/// </summary>
	public bool IsCustomBgIndex( int _index )
	{
		for( int i = 0; i < bgIndex.Length; i ++ )
		{
		   if( bgIndex[ i ] == _index )
			{
				return true;
			}	
		}

		return false;
	}

	/// <summary>
	/// Same search over resizeIndex.
	/// </summary>
	public bool IsResizeBgIndex( int _index )
	{
		for( int i = 0; i < resizeIndex.Length; i ++ )
		{
		   if( resizeIndex[ i ] == _index )
			{
				return true;
			}	
		}

		return false;
	}



	/* Sound Controll */

	public CsSoundManager GetSoundManager()
	{
		// Null when the shown object has no CsSoundManager.
		if( saveChar.GetComponent<CsSoundManager>() )
		{
			return saveChar.GetComponent<CsSoundManager>();
		}

		return null;
	}
	

	// for Face System
	public void MakePlayOnce()
	{
		facialBehavior.MakePlayOnceScene();
	}

	public void GetFace()
	{
		facialBehavior.GetFacialScene();
	}

	/// <summary>
	/// Each overload passes the controller's transform to facialBehavior. The two-argument overload
	/// also forwards resetTexture, which CheckVoice sets to false for SD talk faces.
	/// </summary>
	public void ChangeFace( CsFacialController sdFacial )
	{
		facialBehavior.ChangeFacialScene( sdFacial.transform );
	}

	public void ChangeFace( CsFacialController sdFacial, bool resetTexture )
	{
		facialBehavior.ChangeFacialScene( sdFacial.transform, resetTexture );
	}
	
	public void ChangeFace( tk2dSpriteAnimation tk2dFacial )
	{
		facialBehavior.ChangeFacialScene( tk2dFacial.transform );
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}
}
