/*
 * Applies a shared style to a UI Text. The TStyle chosen by this object's type sets font size and
 * colour, and Shadow and Outline components are added, updated or removed to match. This runs in
 * Awake, in the editor too because of ExecuteInEditMode, and again every frame while isTest is
 * set, so style edits show live. If the scene has no TextStylesBase, nothing is applied.
 */
using UnityEngine;
using UnityEngine.UI;

public enum TextStyleType { big, middle, little, highlight, general}

[ExecuteInEditMode]
public class TextStyle : MonoBehaviour {

	public TextStyleType type;
	public bool isTest;
	private Text text;
	private Shadow shadow;
	private Outline outline;
	private TextStylesBase styleBase;
	private TStyle style;

//-------------------------------------------------------------------------

	void Awake () {

		text = GetComponent<Text>();
		styleBase = FindObjectOfType<TextStylesBase>();

		ApplyParams();
	}

//-------------------------------------------------------------------------

	void ApplyParams () {

		if (styleBase == null) return;
		// Indexed by the enum's number, from big at 0 to general at 4, so the styles array must
		// follow the enum order and be long enough; the type field inside TStyle is not read here.
		style=styleBase.styles[(int)type];
		
		text.fontSize = style.textSize;
		text.color = style.textColor;

		shadow = GetComponent<Shadow>();
		if (style.useShadow){
			if (shadow == null) shadow = gameObject.AddComponent<Shadow>();
			shadow.effectColor = style.shadowColor;
			shadow.effectDistance = style.shadowOffset; 
		}
		else{
			// DestroyImmediate lets the removal also work in edit mode, where Destroy cannot be
			// used.
			if (shadow != null) DestroyImmediate(shadow);
		}

		outline = GetComponent<Outline>();
		if (style.useOutline){
			if (outline == null) outline = gameObject.AddComponent<Outline>();
			outline.effectColor = style.outlineColor; 
			outline.effectDistance = style.outlineOffset; 
		}
		else{
			if (outline != null) DestroyImmediate(outline);
		}
	}
//-------------------------------------------------------------------------

	void Update ()
	{
		if(isTest == true)
		{
			ApplyParams();
		}
	} // void Update
	
}

//======================================================
[System.Serializable]
public class TStyle 
{
	/// <summary>
	/// Shadow and outline are on by default, with grey colours.
	/// </summary>
	public TextStyleType type;
	public bool useShadow = true;
	public Color textColor;
	public int textSize;
	public Color shadowColor = Color.grey;
	public Vector2 shadowOffset;
	
	public bool useOutline = true;
	public Color outlineColor = Color.grey;
	public Vector2 outlineOffset;
}
