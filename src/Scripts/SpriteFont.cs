using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SpriteFont {

	public Dictionary<char, Texture2D> letters = new Dictionary<char, Texture2D>();
	public int LineSpacing = 4;

	/// <summary>
	/// Returns a Vector2 that represents the total width of a given string based upon
	/// each character's texture width, and the height of its tallest character
	/// </summary>
	/// <returns>The width as a Vector2</returns>
	/// <param name="stringBuilder">The string to measure</param>
	public Vector2 MeasureString(StringBuilder stringBuilder){
		Vector2 totalWidth = Vector2.zero;
		
		for(int i = 0; i < stringBuilder.Length; i++){
			Texture2D character = letters[stringBuilder[i]];
			
			totalWidth.y = Mathf.Max(character.height, totalWidth.y);
			totalWidth.x += character.width;
		}
		
		return totalWidth;
	}
}
