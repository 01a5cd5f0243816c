/*
 * Text mesh outline modes: none, outline or shadow, starting at zero.
 */
using UnityEngine;

public enum SETextMesh_Outline_Style
{
	NONE = 0,
	OUTLINE,
	SHADOW,
}
