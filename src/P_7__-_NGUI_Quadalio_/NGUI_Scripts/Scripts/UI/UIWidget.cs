/*
 * Font size bounds of 10 to 40, and Korean and English font choices.
 */
using UnityEngine;
public enum FONT_SIZE
{
	MIN = 10,
	MAX = 40,
}
public enum FONT_TYPE_KOR
{
	NANUM,
	NANUM_BOLD,
}
public enum FONT_TYPE_ENG
{
	SAF,
	LITOTH,
	PM,
}
