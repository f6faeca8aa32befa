/*
 * Plays a sprite-sheet animation by setting the shared material's main texture offset and scale
 * every frame to one grid cell picked from elapsed time.
 */
using UnityEngine;

public class AnimatedTextureUV : MonoBehaviour
{
	public int colCount = 4;
	public int rowCount = 4;
	public int rowNumber = 0; 
	public int colNumber = 0; 
	public int totalCells = 4;
	public int fps = 10;

	Vector2 offset;

	Renderer renderer;

	void Start()
	{
		renderer = GetComponent<Renderer>();
	}

	void Update()
	{
		SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells , fps);
	}	

	void SetSpriteAnimation(int colCount , int rowCount , int rowNumber , int colNumber , int totalCells , int fps)
	{
		// Cell counter from elapsed time, wrapped to totalCells: fps 10 at 0.75 seconds gives 7,
		// and with totalCells 4 gives 3.
		int index = (int)(Time.time * fps);
		index = index % totalCells;
		
		float sizeX = 1.0f / colCount;
		float sizeY = 1.0f / rowCount;

		var size = new Vector2( sizeX , sizeY);

		// Column and row of the cell: with colCount 4, index 6 gives column 2, row 1, so offset
		// (0.5, 0.25) on a 4x4 sheet.
		var splitIndex = index % colCount;

		var idx = index / colCount;

		// Build offset		
		float offs_x = ((float)splitIndex + colNumber) * size.x;
		float offs_y = ((float)idx + rowNumber) * size.y;


		var offset = new Vector2(offs_x, offs_y); 

		// Writing sharedMaterial changes every renderer that uses this material.
		renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", size);
	}
}
