/*
 * Holds the style list that TextStyle finds in the scene and indexes by its type.
 */
using UnityEngine;

public class TextStylesBase : MonoBehaviour {

	public TStyle[] styles;


}
