using UnityEngine;

public class AnimatedTextureUV : MonoBehaviour {

	public float colCount = 4;
	public float rowCount = 4;
	
	public float rowNumber;
	public float colNumber;
	public float totalCells = 4;
	
	public float fps = 10;
	
	private Vector2 offset;

	public int UVIndex;

	void Update () {
		SetSpriteAnimation(colCount,rowCount,rowNumber,colNumber,totalCells,fps);
		
		// colNumber and rowNumber are cut to whole numbers after each frame, so the inspector
		// values snap to integer cells.
		int col		= (int)colNumber;
		int row		= (int)rowNumber;
		colNumber	= (float)col;
		rowNumber	= (float)row;
	}
	
	/// <summary>
	/// The parameters shadow the fields of the same names.
	/// </summary>
	void SetSpriteAnimation(float colCount ,float rowCount ,float rowNumber ,float colNumber ,float totalCells ,float fps){
		// Calculate index
		int index		= (int)(Time.time * fps);

		// Repeat when exhausting all cells(textures)
		index			= (int)(index % totalCells);
		
		// Size of every cell
		float sizeX		= 1.0f / colCount;
		// For the default 4×4 grid each cell is 0.25 × 0.25 of the texture.
		float sizeY		= 1.0f / rowCount;
		Vector2 size	= new Vector2(sizeX,sizeY);
		
		// split into horizontal and vertical index
		var uIndex		= index % colCount;
		var vIndex		= (int)(index / colCount);
		
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		float offsetX	= (uIndex+colNumber) * size.x;
		// Rows count down from the top. Index 0 on a 4×4 grid gives offset (0, 0.75), the top-left
		// cell.
		float offsetY	= (1.0f - size.y) - (vIndex + rowNumber) * size.y;
		Vector2 offset	= new Vector2(offsetX,offsetY);
		
		// UVIndex must be a valid index into this renderer's materials. Reading renderer.materials
		// gives per-object material instances.
		renderer.materials[UVIndex].SetTextureOffset("_MainTex", offset);
		renderer.materials[UVIndex].SetTextureScale("_MainTex", size);
	}
}
