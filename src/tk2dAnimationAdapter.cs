/*
 * Keeps tk2d sprites and text in step with changes made from outside, for example by an animation,
 * by calling Build or Commit when needed. For a plain sprite it rebuilds only after its color or
 * scale changes, and it rebuilds a clipped sprite every frame. For text it works the other way
 * round: the textColor and textScale fields are pushed onto the text mesh.
 */
using UnityEngine;

/// <summary>
/// Start and LateUpdate also run in the editor, so changes show without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class tk2dAnimationAdapter : MonoBehaviour {
	
	Vector2 _clipTopRight;
	Vector2 _clipBottomLeft;
	
	public tk2dClippedSprite clippedSprite;
	public tk2dBaseSprite sprite;
	public tk2dTextMesh textMesh;
	
	Color color = Color.white;
	Vector3 scale = Vector3.one;
	
	public Color textColor = Color.white;
	public Vector3 textScale = Vector3.one;
	
	// Use this for initialization
	void Start () {
		// Inspector references are replaced only when the component exists on this object;
		// textMesh is always replaced and becomes null if it is absent.
		if (GetComponent<tk2dBaseSprite>() )
		{
			sprite = GetComponent<tk2dBaseSprite>();
		}
		if (GetComponent<tk2dClippedSprite>())
		{
			clippedSprite = GetComponent<tk2dClippedSprite>();
		}
		textMesh = GetComponent<tk2dTextMesh>();
		
		if (sprite != null)
		{
			color = sprite.color;
			scale = sprite.scale;
		}
		if (clippedSprite != null)
		{
			// When both sprite types are present, the clipped sprite's values are stored last and
			// win.
			color = clippedSprite.color;
			scale = clippedSprite.scale;
			
			_clipTopRight = clippedSprite.clipTopRight;
			_clipBottomLeft = clippedSprite.clipBottomLeft;
		}
		if (textMesh != null)
		{
			// Copying the text's current values first keeps the first LateUpdate from changing the
			// text.
			textColor = textMesh.color;
			textScale = textMesh.scale;
		}
		
		if (sprite != null)
		{
			sprite.Build();
		}
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		DoUpdate();
	}
	
	void DoUpdate()
	{
		if (sprite != null)
		{
			// Rebuilds only when color or scale differs from the values stored at the last
			// rebuild.
			if (sprite.color != color || sprite.scale != scale)
			{
				color = sprite.color;
				scale = sprite.scale;
				sprite.Build();
			}
		}
		if (clippedSprite != null)
		{
			color = clippedSprite.color;
			scale = clippedSprite.scale;
			
			_clipTopRight = clippedSprite.clipTopRight;
			_clipBottomLeft = clippedSprite.clipBottomLeft;
			
			// Rebuilt every frame, whatever has changed.
			clippedSprite.Build();
		}
		if (textMesh != null)
		{
			// The fields drive the mesh here: any difference is copied onto the mesh and
			// committed.
			if (textMesh.color != textColor || textMesh.scale != textScale)
			{
				textMesh.color = textColor;
				textMesh.scale = textScale;
				textMesh.Commit();
			}
		}
	}
}
