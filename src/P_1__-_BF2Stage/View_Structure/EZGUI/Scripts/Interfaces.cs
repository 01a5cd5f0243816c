/*
 * Interfaces for the sprite and GUI layer: linked-list links, script selection, radio buttons,
 * sprite packing and meshes, containers, camera use, and a struct of keyboard settings.
 * ISpriteAggregator.Aggregate receives the path, load and GUID delegates as arguments, so packing
 * code resolves assets through whatever lookup the caller supplies.
 */
using UnityEngine;

/// <summary>
/// Gives T its own prev and next links, so types that implement it can form a doubly linked list
/// without a separate node wrapper.
/// </summary>
public interface IEZLinkedListItem<T>
{
	T prev { get; set; }
	T next { get; set; }
}

public interface IGUIScriptSelector
{
	MonoBehaviour DrawScriptSelection( MonoBehaviour script, ref string method );
}

public interface IRadioButton
{
	bool Value { get; set; }
	string name { get; set; }
}

public interface ISpriteAggregator
{
	void Aggregate( PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid );
	Texture2D[] SourceTextures { get; }
	CSpriteFrame[] SpriteFrames { get; }
	Material GetPackedMaterial( out string errString );
	CSpriteFrame DefaultFrame { get; }
	void SetUVs( Rect uvs );
	GameObject gameObject { get; }
	bool DoNotTrimImages { get; }
}

/// <summary>
/// prev and next are typed as this interface itself, so animated sprites can be chained to one
/// another directly.
/// </summary>
public interface ISpriteAnimatable
{
	bool StepAnim( float time );
	ISpriteAnimatable prev { get; set; }
	ISpriteAnimatable next { get; set; }
}

public interface ISpriteMesh
{
	SpriteRoot sprite { get; set; }
	Texture texture { get; }
	Material material { get; }
	Vector3[] vertices { get; }
	Vector2[] uvs { get; }
	Vector2[] uvs2 { get; }
	bool UseUV2 { get; set; }
	void Init();
	void UpdateVerts();
	void UpdateUVs();
	void UpdateColors( Color color );
	void Hide( bool tf );
	bool IsHidden();
}

public interface ISpritePackable
{
	GameObject gameObject { get; }
	TextureAnim[] States { get; set; }
	SpriteRoot.ANCHOR_METHOD Anchor { get; }
	Color Color { get; set; }
	bool SupportsArbitraryAnimations { get; }
}

public interface IUIContainer : IEZDragDrop, IUIObject
{
	void AddChild( GameObject go );
	void RemoveChild( GameObject go );
	void AddSubject( GameObject go );
	void RemoveSubject( GameObject go );
}

public interface IUseCamera
{
	void SetCamera();
	void SetCamera( Camera c );
	Camera RenderCamera { get; set; }
}

public struct KEYBOARD_INFO
{
	public iPhoneKeyboardType type;
	public bool autoCorrect;
	public bool multiline;
	public bool secure;
	public bool alert;
	public bool hideInput;
	public int insert;
}
