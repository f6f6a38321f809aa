// Stand-in for the EasyFontTextMesh Unity asset: a text mesh that keeps its text, size and colour style.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public enum FILL_COLOR_STYLE
	{
		single,
		gradient
	}

	public string Text = "";
	public float Size = 16f;
	public FILL_COLOR_STYLE FillColorStyle;
	public Color FontColorTop = Color.white;
	public Color FontColorBottom = Color.white;
}
