/*
 * Drives a Unity TextMesh through its own per-instance material, choosing the shader from the
 * outline style, the rich-text flag and the z-test and EZGUI flags, and sizing glyphs from a
 * static table of font groups. InitFonts must build that table for the current language before
 * SetFont, SetFontSize or CreateTextMesh are used. Styling usually comes from a string-table
 * element: SetTable_PropertyOnly applies font, size, rich text, colours, thickness and outline
 * style, and SetText then renders the text. Instances registered in Awake go into a static list,
 * which ReloadTextMesh uses to rebuild every TextMesh after the fonts are reloaded; OnDestroy
 * takes them out again.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SETextMesh : MonoBehaviour 
{
	/// <summary>
	/// ReloadTextMesh destroys and re-adds this component, so other code should not hold on to a
	/// reference to it.
	/// </summary>
	protected internal TextMesh	textMesh;
	
	/// <summary>
	/// The shader reads this through _vOutlineSize. Bold styles add a fourth component of 0.3 times
	/// the thickness.
	/// </summary>
	float fOutlineThickness = 1;
	SETextMesh_Outline_Style outlineStyle;
	/// <summary>
	/// In rich-text mode SetText wraps the text in this colour. GetColor reads the material instead
	/// of this field.
	/// </summary>
	Color color = Color.white;
	Color colorOutline = Color.black;
	
	/// <summary>
	/// Set only by SetEZGUI. It selects the EZGUI outline shaders, and only when SetOutlineStyle
	/// runs next.
	/// </summary>
	bool bEZGUI;
	
	public float fLineSpacing = 1;
	public int fontSize = 15;
	
	/// <summary>
	/// Anchor and alignment are cached so that ReloadTextMesh can apply them again to a newly added
	/// TextMesh.
	/// </summary>
	TextAlignment alignment;
	TextAnchor anchor;
	
	/// <summary>
	/// A value of 0 means no table: SetTable(uint) returns at once and GetTable returns null.
	/// </summary>
	public int initTableID;
	public BF2TableElementString eleString;
	
	/// <summary>
	/// When this is true during play, Awake returns before it resets characterSize and before it
	/// registers the instance in s_listTextMesh.
	/// </summary>
	public bool bEditorMake;
	
	/// <summary>
	/// Holds the raw text last given to SetText, without colour wrapping. SetbRichText and
	/// ReloadTextMesh render it again.
	/// </summary>
	public string strText;
	
	/// <summary>
	/// Stored here but applied only by the next SetFontSize. SetFont clamps out-of-range values to
	/// 0.
	/// </summary>
	public int fontIndex;
	/// <summary>
	/// Selects the -ZTest shader variants. It can be set before Awake, and SetZTest sets it and
	/// picks the shader again.
	/// </summary>
	public bool bZTest;
	
	/// <summary>
	/// Indexed first by fontIndex, then by font size through the group's indexer. RemoveFonts sets
	/// it to null.
	/// </summary>
	public static SEFontGroup[]	fonts;
	
	public static GameObject prefab;
	public static GameObject prefab_ez;
	public static GameObject prefab_play;

	/// <summary>
	/// Every registered instance. ReloadTextMesh walks this list and OnDestroy removes entries from
	/// it.
	/// </summary>
	protected static List<SETextMesh>	s_listTextMesh = new List<SETextMesh>();
	
	/// <summary>
	/// Each flag stays true until its callback first runs. The first texture rebuild is therefore
	/// silent and every later one logs an error.
	/// </summary>
	static bool bFirstCallbackCalled_1_1 = true;
	static bool bFirstCallbackCalled_1_2 = true;
	static bool bFirstCallbackCalled_2_1 = true;
	static bool bFirstCallbackCalled_2_2 = true;
	
	/// <summary>
	/// Chinese, traditional Chinese, Japanese and Hangul get a single group at index 0. Any other
	/// language is switched to English and gets two groups, so fontIndex 1 exists only in that
	/// case. Because CharacterReserve is passed BF2Table.stringChars, the string table has to be
	/// loaded before this runs.
	/// </summary>
	public static void InitFonts()
	{
		if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE)
		{
			fonts = new SEFontGroup[1];
			
			fonts[0]					= new SEFontGroup(0);
			fonts[0].fontInfos			= new SEFontInfo[1];
			fonts[0].fontInfos[0]		= new SEFontInfo(Resources.Load("DynamicFonts/BigFish2 - 25") as Font, 25);
			// Unity invokes this callback when it rebuilds the texture of the dynamic font.
			fonts[0].fontInfos[0].font.textureRebuildCallback = textureRebuildCallBack1_2;
		}
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
		{
			fonts = new SEFontGroup[1];
			
			fonts[0]					= new SEFontGroup(0);
			fonts[0].fontInfos			= new SEFontInfo[1];
			fonts[0].fontInfos[0]		= new SEFontInfo(Resources.Load("DynamicFonts/BigFish2 - 25") as Font, 25);
			fonts[0].fontInfos[0].font.textureRebuildCallback = textureRebuildCallBack1_2;
		}
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
		{
			fonts = new SEFontGroup[1];
			
			fonts[0]					= new SEFontGroup(0);
			fonts[0].fontInfos			= new SEFontInfo[1];
			fonts[0].fontInfos[0]		= new SEFontInfo(Resources.Load("DynamicFonts/BigFish2 - 25") as Font, 25);
			fonts[0].fontInfos[0].font.textureRebuildCallback = textureRebuildCallBack1_2;
		}
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
		{
			fonts = new SEFontGroup[1];
			
			fonts[0]					= new SEFontGroup(0);
			fonts[0].fontInfos			= new SEFontInfo[1];
			fonts[0].fontInfos[0]		= new SEFontInfo(Resources.Load("DynamicFonts/BigFish2 - 25") as Font, 25);
			fonts[0].fontInfos[0].font.textureRebuildCallback = textureRebuildCallBack1_2;
		}
		else
		{
			// Rewriting the language keeps later string lookups consistent with the two-group
			// English font set built below.
			BF2TableElementString.CurrentLanguage	= STRING_LANGUAGE.ENGLISH;
			
			fonts = new SEFontGroup[2];
			
			fonts[0] = new SEFontGroup(0);
			fonts[0].fontInfos = new SEFontInfo[1];
			fonts[0].fontInfos[0] = new SEFontInfo(Resources.Load("DynamicFonts/LithosPro-Black - 25") as Font, 25);
			fonts[0].fontInfos[0].font.textureRebuildCallback = textureRebuildCallBack1_2;
				
			fonts[1] = new SEFontGroup(1);
			fonts[1].fontInfos = new SEFontInfo[1];
			fonts[1].fontInfos[0] = new SEFontInfo(Resources.Load("DynamicFonts/BigFish2 - 25") as Font, 25);
			// The second group has its own callback, so its texture rebuilds are tracked by a
			// separate flag.
			fonts[1].fontInfos[0].font.textureRebuildCallback = textureRebuildCallBack2_2;
		}
		
		prefab = Resources.Load("DynamicFonts/SETextMesh", typeof(GameObject)) as GameObject;	
		prefab_ez = Resources.Load("DynamicFonts/SETextMesh_EZ", typeof(GameObject)) as GameObject;
		prefab_play = Resources.Load("DynamicFonts/SETextMesh_Play", typeof(GameObject)) as GameObject;
		
		
		// Each group builds its size index before its fonts reserve the table's characters.
		foreach(SEFontGroup group in fonts) {
			group.MakeIndexing();
			foreach(SEFontInfo info in group.fontInfos)
				info.CharacterReserve(group.fontIndex, BF2Table.stringChars);
		}
	}
	
	/// <summary>
	/// Reads UInt16 code units and adds each one to the list. A following 0xFFFF marks a range: the
	/// next value is an inclusive end, and every character from the previous value plus one up to
	/// it is added. For example, 0x41, 0xFFFF, 0x44 yields A, B, C, D. After a range the outer loop
	/// starts a new run with a fresh read.
	/// </summary>
	protected static List<char> LoadContainCharacter()
	{
		List<char> list = new List<char>();
		
		SEBinaryReader br = SEBinaryReader.GetBinaryReaderFromResources("Table/FONTCONTAINCHARS.DAT");
		while(br.BaseStream.Position != br.BaseStream.Length) {
			ushort ch = br.ReadUInt16();
			
			while(true) {
				list.Add( (char)ch );
			
				if(br.BaseStream.Position == br.BaseStream.Length)		break;
				
				ushort tempCh = br.ReadUInt16();
				if(tempCh != 0xFFFF) {
					ch = tempCh;
					continue;
				} else {
					tempCh = br.ReadUInt16();
					// The loop starts at ch + 1 because ch was already added.
					for(char temp = (char)(ch + 1); temp <= tempCh; temp++)
						list.Add((char)temp);
					
					break;
				}
			}
		}
		
		return list;
	}
	
	/// <summary>
	/// The file is read again on every call, and each check is a linear search of the list. An
	/// empty string returns true.
	/// </summary>
	public static bool ContainCharacter(string characters)
	{
		List<char> list = LoadContainCharacter();
		
		foreach(char ch in characters)
		{
			if(!list.Contains(ch))
				return false;
		}
		
		return true;
	}
	
	public static bool ContainCharacter(char character)
	{
		List<char> list = LoadContainCharacter();
		
		return list.Contains(character);
	}
	
	/// <summary>
	/// The order matters. The old TextMesh components are destroyed first, so the fonts are no
	/// longer in use when they are unloaded. Fonts are then removed, unused assets unloaded and the
	/// fonts rebuilt. Finally each instance gets a new TextMesh with its cached anchor, alignment,
	/// table style and raw text applied again.
	/// </summary>
	public static void ReloadTextMesh()
	{
		foreach(SETextMesh t in s_listTextMesh)
		{
			if(t.textMesh != null)
			{
				Object.DestroyImmediate(t.textMesh);
				t.textMesh = null;
			}
		}
		
		RemoveFonts();
		Resources.UnloadUnusedAssets();
		
		InitFonts();

		foreach(SETextMesh t in s_listTextMesh)
		{
			t.textMesh = t.gameObject.AddComponent<TextMesh>();
			if(t.textMesh != null)
			{
				// This is the same baseline Awake uses. It stays in place if the instance has no
				// table, because SetTable_PropertyOnly does nothing on null.
				t.textMesh.characterSize = 10;
				
				t.SetAnchor(t.anchor);
				t.SetAlignment(t.alignment);
				t.SetTable_PropertyOnly(t.eleString);
				
				t.SetText(t.strText);
			}
		}
	}

	/// <summary>
	/// These callbacks only log. They do not render any text again.
	/// </summary>
	static void textureRebuildCallBack1_1()
	{
		if(!bFirstCallbackCalled_1_1)
		{
			Debug.LogError("textureRebuildCallBack1_1");
		}
			
		bFirstCallbackCalled_1_1 = false;
	}
	
	static void textureRebuildCallBack1_2()
	{
		if(!bFirstCallbackCalled_1_2)
		{
			Debug.LogError("textureRebuildCallBack1_2");
		}
			
		bFirstCallbackCalled_1_2 = false;
	}
	
	static void textureRebuildCallBack2_1()
	{
		if(!bFirstCallbackCalled_2_1)
		{
			Debug.LogError("textureRebuildCallBack2_1");
		}
			
		bFirstCallbackCalled_2_1 = false;
	}
	
	static void textureRebuildCallBack2_2()
	{
		if(!bFirstCallbackCalled_2_2)
		{
			Debug.LogError("textureRebuildCallBack2_2");
		}
			
		bFirstCallbackCalled_2_2 = false;
	}
	
	/// <summary>
	/// Destroys each font's textPlay object and unloads the font asset. After this, fonts is null,
	/// and InitFonts must run again before any font lookup.
	/// </summary>
	public static void RemoveFonts()
	{
		foreach(SEFontGroup group in fonts) {
			foreach(SEFontInfo info in group.fontInfos)
			{
				if(info.textPlay != null)
				{
					Object.DestroyImmediate(info.textPlay.gameObject);
				}
				Resources.UnloadAsset(info.font);
			}
		}
		
		fonts = null;
	}

	/// <summary>
	/// Clones the plain prefab, so InitFonts must have loaded it first. The result is null if the
	/// prefab has no SETextMesh.
	/// </summary>
	public static SETextMesh CreateTextMesh()
	{
		GameObject obj = Instantiate(prefab) as GameObject;
		SETextMesh text = obj.GetComponent<SETextMesh>();
		
		return text;		
	}
	
	/// <summary>
	/// The font index is set before the size, because SetFontSize looks up fonts[fontIndex]. The
	/// font style is set before the outline calls, because bold changes _vOutlineSize.
	/// </summary>
	public virtual void Copy(SETextMesh s)
	{
		SetAlignment(s.GetAlignment());
		SetAnchor(s.GetAnchor());
		SetFont(s.fontIndex);
		SetFontStyle(s.GetFontStyle());
		SetOutlineStyle(s.GetOutlineStyle());
		SetOutlineThickness(s.GetOutlineThickness());
		SetColor(s.GetColor());
		SetOutlineColor(s.GetOutlineColor());
		
		SetFontSize((int)s.GetFontSize());
		SetbRichText(s.GetbRichText());
		
		SetText(s.GetText());
	}
	
	/// <summary>
	/// A new material replaces the shared one, so changes to shader, colour and texture stay with
	/// this instance. SetTable runs before the bEditorMake early return, so table styling applies
	/// either way.
	/// </summary>
	protected virtual void Awake() {
		textMesh = GetComponent<TextMesh>();
		
		renderer.material = new Material(Shader.Find("GUI/Text Shader"));
				
		SetTable((uint)initTableID);
		
		// The text takes its layer from its parent, so it renders with the same cameras.
		if(transform.parent != null)
			gameObject.layer = transform.parent.gameObject.layer;
		
		if (bEditorMake && Application.isPlaying) {
			return;
		}
		
		textMesh.characterSize = 10;
		
		// Instances created outside play mode are flagged, so that in play they skip characterSize
		// and registration.
		if (!Application.isPlaying) bEditorMake = true;
		
		s_listTextMesh.Add(this);
	}
	
	/// <summary>
	/// Converts the table's outline enum to the component's enum. On low-end devices OUTLINE
	/// becomes SHADOW first.
	/// </summary>
	public void SetOutlineStyle(STRING_OUTLINE_STYLE styleOutline)
	{
		//저버전 단말일경우, 외곽선 TextMesh를 그림자 TextMesh로 대체 한다.
		if (BF2Global.isLowDevice() && styleOutline == STRING_OUTLINE_STYLE.OUTLINE) {
			styleOutline = STRING_OUTLINE_STYLE.SHADOW;
		}		
		
		switch(styleOutline)
		{
		case STRING_OUTLINE_STYLE.NONE:
			{
				SetOutlineStyle(SETextMesh_Outline_Style.NONE);
			}
			break;
			
		case STRING_OUTLINE_STYLE.OUTLINE:
			{
				SetOutlineStyle(SETextMesh_Outline_Style.OUTLINE);
			}
			break;
			
		case STRING_OUTLINE_STYLE.SHADOW:
			{
				SetOutlineStyle(SETextMesh_Outline_Style.SHADOW);
			}
			break;
		}
	}
	
	/// <summary>
	/// The shader is chosen from style, richText and bZTest, plus bEZGUI for outlines only. Call
	/// this again after any of those change, as SetZTest and SetbRichText do. It pushes the stored
	/// outline colour and thickness, so values set earlier carry over.
	/// </summary>
	public void SetOutlineStyle(SETextMesh_Outline_Style outlineStyle_)
	{
		outlineStyle = outlineStyle_;
		
		if(outlineStyle == SETextMesh_Outline_Style.OUTLINE)
		{
			if(textMesh.richText)
			{
				if(bZTest)
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Outline_RichText-ZTest");
				}
				else if(bEZGUI)
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Outline_RichText-EZGUI");
				}
				else
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Outline_RichText");
				}
			}
			else
			{
				if(bZTest)
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Outline-ZTest");
				}
				else if(bEZGUI)
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Outline-EZGUI");
				}
				else
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Outline");
				}
			}
			
			renderer.material.SetColor("_ColorOutline", colorOutline);
			
			Matrix4x4 matrix = Matrix4x4.identity;
			
			renderer.material.SetMatrix("_DrawMatrix", matrix);			
			// Bold adds a fourth component. For example, thickness 2 gives (2, 2, 0, 0.6) instead
			// of (2, 2, 0, 0).
			if (textMesh.fontStyle != FontStyle.Bold && textMesh.fontStyle != FontStyle.BoldAndItalic)
				renderer.material.SetVector ("_vOutlineSize", new Vector4 (fOutlineThickness, fOutlineThickness, 0, 0));
			else
				renderer.material.SetVector ("_vOutlineSize", new Vector4 (fOutlineThickness, fOutlineThickness, 0, fOutlineThickness * 0.3f));
		}
		else if(outlineStyle == SETextMesh_Outline_Style.SHADOW)
		{
			if(textMesh.richText)
			{
				if(bZTest)
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Shadow_RichText-ZTest");
				}
				else
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Shadow_RichText");
				}
			}
			else
			{
				if(bZTest)
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Shadow-ZTest");
				}
				else
				{
					renderer.material.shader = Shader.Find("ElmeMex/TextMesh_Shadow");
				}
			}
						
			renderer.material.SetColor("_ColorOutline", colorOutline);
			
			Matrix4x4 matrix = Matrix4x4.identity;
			
			renderer.material.SetMatrix("_DrawMatrix", matrix);			
			if (textMesh.fontStyle != FontStyle.Bold && textMesh.fontStyle != FontStyle.BoldAndItalic)
				renderer.material.SetVector ("_vOutlineSize", new Vector4 (fOutlineThickness, fOutlineThickness, 0, 0));
			else
				renderer.material.SetVector ("_vOutlineSize", new Vector4 (fOutlineThickness, fOutlineThickness, 0, fOutlineThickness * 0.3f));			
		}
		else
		{
			// With no outline, objects that carry SETextMesh_Play get the custom shader and draw
			// matrix. All others go back to GUI/Text Shader.
			if(GetComponent<SETextMesh_Play>() != null)
			{
				if(textMesh.richText)
				{
					if(bZTest)
					{
						renderer.material.shader = Shader.Find("ElmeMex/TextMesh_RichText-ZTest");
					}
					else
					{
						renderer.material.shader = Shader.Find("ElmeMex/TextMesh_RichText");
					}
				}
				else
				{
					if(bZTest)
					{
						renderer.material.shader = Shader.Find("ElmeMex/TextMesh-ZTest");
					}
					else
					{
						renderer.material.shader = Shader.Find("ElmeMex/TextMesh");
					}
				}
					
				Matrix4x4 matrix = Matrix4x4.identity;
			
				renderer.material.SetMatrix("_DrawMatrix", matrix);
			}
			else
			{
				renderer.material.shader = Shader.Find("GUI/Text Shader");
			}
		}
	}
	
	public SETextMesh_Outline_Style GetOutlineStyle()
	{
		return outlineStyle;
	}
	
	public void SetOutlineThickness(float fOutlineThickness_)
	{
		fOutlineThickness = fOutlineThickness_;
		// With style NONE the value is only stored. A later SetOutlineStyle pushes it to the
		// material.
		if (outlineStyle != SETextMesh_Outline_Style.NONE) {
			if (textMesh.fontStyle != FontStyle.Bold && textMesh.fontStyle != FontStyle.BoldAndItalic)
				renderer.material.SetVector ("_vOutlineSize", new Vector4 (fOutlineThickness, fOutlineThickness, 0, 0));
			else
				renderer.material.SetVector ("_vOutlineSize", new Vector4 (fOutlineThickness, fOutlineThickness, 0, fOutlineThickness * 0.3f));
		}
	}
	
	public float GetOutlineThickness()
	{
		return fOutlineThickness;
	}
	
	public void SetOutlineColor(Color color)
	{
		colorOutline = color;
		renderer.material.SetColor("_ColorOutline", color);
	}
	
	public void SetEZGUI()
	{
		bEZGUI	= true;
	}
	
	public void SetZTest()
	{
		bZTest	= true;
		
		SetOutlineStyle(outlineStyle);
	}
	
	public Color GetOutlineColor()
	{
		return colorOutline;
	}
	
	public void SetColor(Color color_)
	{
		color = color_;
		renderer.material.color = color;
	}
	
	/// <summary>
	/// Returns the material colour, which SetColor keeps equal to color.
	/// </summary>
	public Color GetColor()
	{
		return renderer.material.color;
	}
	
	public void SetLineSpacing(float fLineSpacing_)
	{
		fLineSpacing = fLineSpacing_;
		textMesh.lineSpacing = fLineSpacing;
	}
	
	public void SetAnchor(TextAnchor anchor_)
	{
		anchor		= anchor_;
		textMesh.anchor = anchor;
	}
	
	public TextAnchor GetAnchor()
	{
		return textMesh.anchor;
	}
	
	public void SetAlignment(TextAlignment alignment_)
	{
		alignment	= alignment_;
		textMesh.alignment	= alignment;
	}
	
	public TextAlignment GetAlignment()
	{
		return textMesh.alignment;
	}
	
	public void SetFont(int fontIndex_)
	{
		fontIndex = fontIndex_;
		
		// fonts must not be null here. The index is clamped against the number of groups built for
		// the current language.
		if(fontIndex < 0 || fontIndex >= fonts.Length)
			fontIndex = 0;
	}
	
	public Font GetFont()
	{
		return textMesh.font;
	}
	
	/// <summary>
	/// The font is rendered at its loaded size, and characterSize scales it to the requested size.
	/// For example, a request of 30 with info.size 25 gives characterSize 10 × 30 / 25 = 12. On low
	/// resolution, fontSize is fixed at 17 and the scale is multiplied by 1.47058, so 25 at size 25
	/// gives about 14.7.
	/// </summary>
	public void SetFontSize(int fontSize_)
	{
		fontSize = fontSize_;
		
		SEFontInfo info = fonts[fontIndex][fontSize];
		
		if(!BF2Global.bIsLowResolution)
		{
			textMesh.fontSize = info.size;
			textMesh.characterSize = 10.0f * fontSize / info.size;
		}
		else
		{
			textMesh.fontSize = 17;
			textMesh.characterSize = 10.0f * fontSize / info.size * 1.47058f;
		}
		textMesh.font = info.font;
		// The custom material does not come from the font, so the font's texture must be copied
		// into it.
		renderer.material.mainTexture = info.font.material.mainTexture;
		
		// Applies the line spacing again to the new font.
		SetLineSpacing(fLineSpacing);
	}
	
	public float GetFontSize()
	{
		return fontSize;
	}
	
	public void SetFontStyle(FontStyle fontStyle)
	{
		textMesh.fontStyle = fontStyle;
	}
	
	public FontStyle GetFontStyle()
	{
		return textMesh.fontStyle;
	}
	
	public void SetTextInTable(int index)
	{
		if(eleString == null)
			return;
		
		SetText(eleString.GetString(index));
	}
	
	public void SetAppendFormatInTable(int index, params object[] objs)
	{
		if(eleString == null)
			return;
		
		SetText(eleString.AppendFormat((byte)index, objs));
	}
	
	/// <summary>
	/// A null argument is ignored and the previous text stays. The colour is wrapped in at the time
	/// of the call, using the current colour. Any exception is swallowed and leaves the mesh text
	/// unchanged.
	/// </summary>
	public void SetText(string strText_)
	{
		if(strText_ == null)
			return;
		
		strText	= strText_.Clone() as string;
		
		try {
			if(textMesh.richText)
			{
				textMesh.text	= BF2TableElementString.GetRichColorString(strText, color);
			}
			else
			{
				textMesh.text	= strText;
			}
		} catch {
		}
	}
	
	public string GetText()
	{
		return textMesh.text;
	}
	
	/// <summary>
	/// After the flag changes, the shader is chosen again and the stored raw text is rendered again
	/// in the new mode.
	/// </summary>
	public void SetbRichText(bool bRichText)
	{
		textMesh.richText	= bRichText;
		SetOutlineStyle(outlineStyle);
		
		SetText(strText);
	}
	
	public bool GetbRichText()
	{
		return textMesh.richText;
	}
	
	public Vector2 GetSize()
	{
		return GetSize(textMesh.text);
	}
	
	static GUIStyle s_guiStyle = new GUIStyle();
	/// <summary>
	/// Measures with a shared static GUIStyle at the mesh's loaded size, then scales to the
	/// requested size. For example, fontSize 30 against mesh size 25 multiplies by 1.2.
	/// </summary>
	public Vector2 GetSize(string strCustomText)
	{
		s_guiStyle.font = textMesh.font;
		s_guiStyle.fontSize = textMesh.fontSize;
		s_guiStyle.fontStyle = textMesh.fontStyle;
		
		Vector3 pos = transform.position;
		Vector3 size = s_guiStyle.CalcSize(new GUIContent(strCustomText));
		
		size *= (float)fontSize / (float)textMesh.fontSize;
				
		return size;
	}
	
	/// <summary>
	/// 텍스트의 Rect를 얻어옴(Format 검사 포함)
	/// </summary>
	public Rect GetRect(string strCustomText)
	{
		// GUIStyle에서 마지막 문자가 " "이면 0.0f가 나오는 현상이 있음(" "외 기타 공백을 넣으면 원하는 값이 나옴)
		if(strCustomText.Length == 0)
			return new Rect(0, 0, 0, 0);
		
		if(strCustomText[strCustomText.Length-1] == ' ')
		{
			strCustomText	= strCustomText.Remove(strCustomText.Length-1) + ':';
		}
		
		s_guiStyle.font = textMesh.font;
		s_guiStyle.fontSize = textMesh.fontSize;
		s_guiStyle.fontStyle = textMesh.fontStyle;
		
		Vector3 pos = transform.position;
		Vector3 size = s_guiStyle.CalcSize(new GUIContent(strCustomText));
		
		size *= (float)fontSize / (float)textMesh.fontSize;
		
		// An outline adds its thickness once to the width and once to the height.
		if(outlineStyle == SETextMesh_Outline_Style.OUTLINE)
		{
			size.x += fOutlineThickness;
			size.y += fOutlineThickness;
		}
		
		// Moves the anchor point to the rectangle's corner by none, half or all of the size on
		// each axis. For example, MiddleCenter at (0,0) with size 100×20 gives Rect(-50, -10, 100,
		// 20).
		switch(textMesh.anchor)
		{
		case TextAnchor.UpperCenter:	pos.x -= size.x / 2;						
			break;
		case TextAnchor.UpperLeft:											
			break;
		case TextAnchor.UpperRight:		pos.x -= size.x;						
			break;
			
		case TextAnchor.MiddleCenter:	pos.x -= size.x / 2; pos.y -= size.y / 2; 
			break;
		case TextAnchor.MiddleLeft:		pos.y -= size.y / 2;
			break;
		case TextAnchor.MiddleRight:	pos.x -= size.x;   pos.y -= size.y / 2; 
			break;
			
		case TextAnchor.LowerCenter:	pos.x -= size.x / 2;   pos.y -= size.y; 
			break;
		case TextAnchor.LowerLeft:		pos.y -= size.y;
			break;
		case TextAnchor.LowerRight:		pos.x -= size.x;   pos.y -= size.y;
			break;
		}
		
		return new Rect(pos.x, pos.y, size.x, size.y);
	}
	
	public Rect GetRect()
	{
		return GetRect(textMesh.text);
	}
	
	public void SetTable(uint tableID)
	{
		// Does nothing when the ID is 0 or no shared table is loaded.
		if(tableID == 0)
			return;
		
		if(BF2Table.shared == null)
			return;
		
		SetTable(BF2Table.shared.GetElement_STRING(tableID));
	}
	
	/// stringIndex == -1 : setRandomIndex
	public int SetTable(uint tableID, int stringIndex)
	{
		// Returns how many strings the element has, or 0 if it is missing. A stringIndex of -1
		// picks a random index.
		BF2TableElementString ele = BF2Table.shared.GetElement_STRING(tableID);

		if(ele == null)
		{
			return 0;
		}
		
		if(stringIndex == -1)
		{
			SetTable(ele, (int) ele.GetRandomIndex());
		}
		else
		{
			SetTable(ele, stringIndex);
		}
		
		return ele.Strings.Length;
	}
	
	public void SetTable_Random(uint tableID)
	{
		// Applies the element's style and then one of its strings chosen at random. Nothing
		// happens if the ID is not found.
		BF2TableElementString ele = BF2Table.shared.GetElement_STRING(tableID);
		
		if(ele != null)
		{
			SetTable_PropertyOnly(ele);
			SetText(ele.GetRandomString());
		}
	}
	
	public void SetTable(BF2TableElementString eleString)
	{
		SetTable(eleString,0);
	}
	
	public void SetTable(BF2TableElementString eleString, int stringIndex)
	{
		if(eleString == null)
			return;
		
		SetTable_PropertyOnly(eleString);
		
		SetText(eleString.GetString(stringIndex));
	}
	
	public BF2TableElementString GetTable()
	{
		// Resolves initTableID lazily and caches the result, but applies no style or text.
		if(eleString == null)
		{
			if(initTableID == 0)
				return null;
			
			eleString = BF2TableElementString.GetTable((uint)initTableID);
		}
		
		return eleString;
	}
	
	public void SetTable_PropertyOnly(uint tableID)
	{
		SetTable_PropertyOnly(BF2Table.shared.GetElement_STRING(tableID));
	}
	
	/// <summary>
	/// Font comes before size because SetFontSize depends on fontIndex. The outline style goes
	/// last, so the shader matches the final richText and picks up the table's outline colour and
	/// thickness.
	/// </summary>
	public void SetTable_PropertyOnly(BF2TableElementString table)
	{
		if(table == null)
			return;
		
		eleString = table;
		
		SetFont(eleString.fontIndex);
		SetFontSize(eleString.fontSize);
		SetbRichText(eleString.bRichText);
		SetColor(eleString.color);
		SetOutlineColor(eleString.colorOutline);
		SetOutlineThickness(eleString.fOutlineThickness);
		SetOutlineStyle(eleString.styleOutline);
	}

	/// <summary>
	/// Remove does nothing for instances that Awake never registered.
	/// </summary>
	void OnDestroy() {
		s_listTextMesh.Remove(this);
	}
}
