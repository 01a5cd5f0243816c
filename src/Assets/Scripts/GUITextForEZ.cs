/*
 * Tints the attached GUIText's material with TextColor on Awake and again every frame.
 */
using UnityEngine;

public class GUITextForEZ : MonoBehaviour {

	Material _material;

	public Color TextColor = Color.black;

    private void Awake()
    {
        Texture oldTexture = guiText.material.mainTexture;
        guiText.material.color = TextColor;
        guiText.material.mainTexture = oldTexture;
    }

	void Update()
	{
        guiText.material.color = TextColor;
	}
}
