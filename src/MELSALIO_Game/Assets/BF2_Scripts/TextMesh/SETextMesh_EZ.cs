/*
 * Maps the member names of EZ-GUI's SpriteText onto the TextMesh-based SETextMesh. Most members
 * hide base members with new. Text, anchor, alignment, size and color forward to base helpers such
 * as SetText, SetAnchor and GetRect. Clipping, caret, password and font members return fixed
 * values, and their setters do nothing. Because members are hidden rather than overridden, a
 * caller holding an SETextMesh reference reaches the base versions, not these.
 */
using UnityEngine;

/// <summary>
/// SpriteText(EZ-GUI)와 호환되는 텍스트
/// </summary>
[AddComponentMenu("ElmeMex/Controls/TextMesh_EZ")]
[ExecuteInEditMode]
[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (TextMesh))]
[System.Serializable]
public class SETextMesh_EZ : SETextMesh {
	IControl	parentControl;
		
	public	new bool	pixelPerfect {
		get {
			return true;
		}
		
		set {
		
		}
	}
	
	public	new bool	Persistent {
		get {
			return false;
		}
		
		set {
		
		}
	}
	
	public void SetCamera(Camera camera)
	{
		
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		SetEZGUI();
	}
	
	new public void Start()
	{
	}
	
	/// <summary>
	/// The cast converts by underlying integer value, so SpriteText.Anchor_Pos and TextAnchor must
	/// list their positions in the same order; the same holds for the alignment enums below.
	/// </summary>
	public new SpriteText.Anchor_Pos	anchor
	{
		set
		{
			SetAnchor((TextAnchor)value);
		}
		get
		{
			return (SpriteText.Anchor_Pos)GetAnchor();
		}
	}
	
	public new SpriteText.Alignment_Type	alignment
	{
		set
		{
			SetAlignment((TextAlignment)value);
		}
		get
		{
			return (SpriteText.Alignment_Type)GetAlignment();
		}
	}
	
	public IControl Parent {
		get {
			return parentControl;
		}
		set {
			parentControl = value;
		}
	}
	
	/// <summary>
	/// Instantiates prefab_ez and returns its SETextMesh_EZ component; GetComponent yields null if
	/// the instance has none.
	/// </summary>
	new public static SETextMesh_EZ CreateTextMesh_EZ()
	{
		GameObject obj = Instantiate(prefab_ez) as GameObject;
		SETextMesh_EZ text = obj.GetComponent<SETextMesh_EZ>();
		
		return text;		
	}
	
	new public string Text {
		set
		{
			SetText(value);
		}
		get
		{
			return GetText();
		}
	}
	
#region Functions for clipping
	public new void Unclip()
	{
		
	}
	
	public new bool			Clipped {
		get {
			return false;
		}
		
		set {
		}
	}
	
	
	public new Rect3D		ClippingRect {
		get {
			return new Rect3D();
		}
		
		set {
		}
	}
#endregion
	
	/// <summary>
	/// Both camera properties always report UIManager.instance.camera; assignments are dropped, as
	/// is the camera passed to SetCamera.
	/// </summary>
	public new Camera	RenderCamera {
		get {
			return UIManager.instance.camera;
		}
		
		set {
		
		}
	}
	
	new public Camera	renderCamera {
		get {
			return UIManager.instance.camera;
		}
		
		set {
		
		}
	}
	
	public new TextAsset 	font {
		get {
			return null;
		}	

		set {
		}	
	}
     
	public new float		offsetZ {
		get {
			return 0;
		}
		
		set {
		}
	}
	
	public new void Delete()
	{
	}
	
	public new void UpdateCamera()
	{
	}
	
	/// <summary>
	/// Hiding deactivates the whole GameObject, children included; IsHidden reads the same active
	/// flag, so the two agree.
	/// </summary>
	public new void Hide(bool bHide)
	{
		gameObject.SetActive(!bHide);
	}
	
	public new bool IsHidden()
	{
		return !gameObject.active;
	}
	
	/// <summary>
	/// Keeps the transform's z and replaces x and y with the rect corner, e.g. position (5,5,2)
	/// with xMin -1 and yMax 3 gives (-1,3,2).
	/// </summary>
	public Vector3 TopLeft {
		get {
			Rect rect	= GetRect();
			
			Vector3 pos = transform.position;
			pos.x	= rect.xMin;
			pos.y	= rect.yMax;
			
			return pos;
		}
	}
	
	public Vector3 BottomRight {
		get {
			Rect rect	= GetRect();
			
			Vector3 pos = transform.position;
			pos.x	= rect.xMax;
			pos.y	= rect.yMin;
			
			return pos;
		}
	}
	
	/// <summary>
	/// With no clipping, the unclipped corners are computed exactly like TopLeft and BottomRight.
	/// </summary>
	public new Vector3 UnclippedTopLeft {
		get {
			Rect rect	= GetRect();
			
			Vector3 pos = transform.position;
			pos.x	= rect.xMin;
			pos.y	= rect.yMax;
			
			return pos;
		}
	}
	
	public new Vector3 UnclippedBottomRight {
		get {
			Rect rect	= GetRect();
			
			Vector3 pos = transform.position;
			pos.x	= rect.xMax;
			pos.y	= rect.yMin;
			
			return pos;
		}
	}
	
	public float	maxWidth {
		get {
			return GetSize().x;
		}
		
		set {
		}
	}
	
	/// <summary>
	/// Caret placement and index mapping are not supported: every call returns zero whatever the
	/// argument.
	/// </summary>
	public new Vector3 GetInsertionPointPos (int charIndex)
	{
		return Vector3.zero;
	}
	
	public new int PlainIndexToDisplayIndex(int plainCharIndex)
	{
		return 0;
	}
	
	public new int GetNearestInsertionPoint(Vector3 point)
	{
		return 0;
	}
	
	public new int DisplayIndexToPlainIndex(int dispCharIndex)
	{
		return 0;
	}
	
	
	public new bool    password {
		get {
			return false;
		}
		
		set {
			
		}
	}
	
	public new bool    multiline {
		get {
			return true;
		}
		
		set {
			
		}
	}
	
	public new string      maskingCharacter {
		get {
			return string.Empty;
		}
		
		set {
			
		}
	}
	
	public new bool    removeUnsupportedCharacters {
		get {
			return false;
		}
		
		set {
			
		}
	}
	
	public new bool    parseColorTags {
		set {
			SetbRichText(value);
		}
	}
	
	public new int     BaseHeight {
		get {
			return (int)GetFontSize();
		}
	}
	
	/// <summary>
	/// Adds lineSpacing straight to fontSize, e.g. spacing 1 and size 20 give 21.
	/// </summary>
	public new float     LineSpan {
		get {
			return textMesh.lineSpacing + textMesh.fontSize;
		}
	}	
	
	/// <summary>
	/// The int cast truncates toward zero, so 12.7 becomes font size 12.
	/// </summary>
	public new void SetCharacterSize(float fSize)
	{
		SetFontSize((int)fSize);
	}
	
	public new Color     Color {
		get {
			return GetColor();
		}
	}
		
	void OnDrawGizmo() {
	}	
}
