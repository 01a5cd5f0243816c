/*
 * Builds the contents of a dialog as static shared state: text entries, buttons and images are
 * collected in lists for other code to display. Each button is a ButtonOption value holding a
 * texture, a label from the string table, a click target given as a MonoBehaviour plus a method
 * name, and an AudioSource. The DSMessage helpers first call Clear, then add one text and one to
 * three buttons, so each new dialog replaces whatever the lists held before. Button sounds come
 * from scene objects looked up by name, so one AudioSource per sound type is shared by every
 * button that uses it.
 */
using UnityEngine;
using System.Collections.Generic;

public struct ButtonImage
{
	public Texture tex;
	public Vector3 pos;
	public bool show;

	public void Set(Texture tex_, Vector3 pos_, bool show_)
	{
		tex = tex_;
		pos = pos_;
		show = show_;
	}
}

public struct ButtonOption
{
	public Texture tex;
	public string Message;
	public BF2TableElementString eleStringForProperty;

	//----함수 실행시 필요  meth = method.
	public MonoBehaviour methodScript;
	public string methodStr;
	
	public AudioSource audio;

	//자주 사용하는 것 모아두자
	public void SetButtonSound(BUTTON_SOUND soundType)	{
		string btnName = null;
		string btnSoundPath = null;
		if(soundType == BUTTON_SOUND.OK)
		{
			btnName = "BtnOK";
			btnSoundPath = "Sound/UI_BUTTON_MENU";
		}
		else if(soundType == BUTTON_SOUND.NO)
		{
			btnName = "BtnNO";
			btnSoundPath = "Sound/UI_BUTTON_CANCEL";
		}
		else if(soundType == BUTTON_SOUND.ETC)
		{
			btnName = "BtnETC";
			btnSoundPath = "Sound/UI_BUTTON_ARROW";
		}

		if(btnName == null) { this.audio = null; return; }
		// The first call for a type creates the named object with its clip, and later calls find
		// that object and reuse its AudioSource. If an object with that name exists without an
		// AudioSource, audio ends up null.
		GameObject objBtn = GameObject.Find(btnName);
		if(objBtn == null)
		{
			objBtn = new GameObject(btnName);
			AudioSource audioObj = objBtn.AddComponent<AudioSource>();
			audioObj.clip = Resources.Load(btnSoundPath) as AudioClip;

			this.audio = audioObj;
		}
		else
		{
			this.audio = objBtn.GetComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Set_CommonClose is called with null audio first because Set overwrites audio; SetButtonSound
	/// must run after it or the sound would be lost.
	/// </summary>
	public void Set_CommonClose(int TextureButtonOrder, BUTTON_SOUND type, uint tableStringID)
	{
		Set_CommonClose(TextureButtonOrder, null, tableStringID);
		SetButtonSound(type);
	}

	public void Set_CommonClose(int TextureButtonOrder, AudioSource ado, uint tableStringID) 
	{ 
		// A null script with the "Close_Common" method name marks a button as the shared close
		// action, the same string as SEUIDialogOption.btnClose_Common.
		Set((MonoBehaviour)null, "Close_Common", TextureButtonOrder, ado, tableStringID);
	}

	public void Set(MonoBehaviour script, string method, int TextureButtonOrder, AudioSource ado, uint tableStringID)
	{
		// Out-of-range orders fall back to the first texture, so an order of 5 or -1 uses index 0.
		if(TextureButtonOrder < 0 || TextureButtonOrder > 2) TextureButtonOrder = 0;
		// The three button textures are loaded through Resources on every call; TextureButtonOrder
		// picks one of them.
		Texture[] texFileArr = { 
			(Texture)Resources.Load("Data/EZGUI_IMAGE/Button_UI_01"),
			(Texture)Resources.Load("Data/EZGUI_IMAGE/Button_UI_02"),
			(Texture)Resources.Load("Data/EZGUI_IMAGE/Button_UI_03")
		};

		Set(script, method, texFileArr[TextureButtonOrder], ado, BF2Table.shared.GetElement_STRING(tableStringID));
	}


	//----함수 실행시 필요  meth = method.
	public void Set(MonoBehaviour script, string method, Texture imageTex, AudioSource ado, uint tableStringID)
	{
		Set(script, method, imageTex, ado, BF2Table.shared.GetElement_STRING(tableStringID));
	}

	public void Set(MonoBehaviour script, string method, Texture imageTex, BUTTON_SOUND type, uint tableStringID)
	{
		// Same order rule as Set_CommonClose: audio is set to null here, then replaced by
		// SetButtonSound.
		Set(script, method, imageTex, null, BF2Table.shared.GetElement_STRING(tableStringID));
		SetButtonSound(type);
	}

	public void Set(MonoBehaviour script, string method, Texture imageTex, AudioSource ado, BF2TableElementString eleStringForProperty_)
	{
		methodScript = script;
		methodStr = method;
		tex = imageTex;
		audio = ado;
		eleStringForProperty = eleStringForProperty_;
		// When the string element is null, Message keeps whatever value the struct already held.
		if (eleStringForProperty != null)
			Message = eleStringForProperty.GetString();
	}
}

public struct TextOption
{
	public string Message;
	public Vector2 pos;
	public TextAlignment alignment;
	public BF2TableElementString eleStringForProperty;

	/// <summary>
	/// A struct constructor must assign every field, so pos and alignment get explicit defaults
	/// here.
	/// </summary>
	public TextOption(uint tableID)
	{
		eleStringForProperty = BF2Table.shared.GetElement_STRING(tableID);
		Message = eleStringForProperty.GetString();

		pos = Vector2.zero;		
		alignment = TextAlignment.Left;
		// Integer division drops the last four digits: a tableID of 404060123 gives 40406, which
		// is in the list, so that text is centered.
		if (IsOKMessage(tableID / 10000))
		{
			alignment = TextAlignment.Center;
		}
	}

	bool IsOKMessage(uint TextID)
	{
		return TextID == 40406 || TextID == 40407 || TextID == 40408 || TextID == 40506 || TextID == 40507 || TextID == 40508;		
	}
}



public class SEUIDialogOption : MonoBehaviour
{
	public static Vector2 Size;
	public static SEUIType currDialogType;

	public static CatchedFishInfo catchedFishInfo = null;
	public static AnimationPlay animationPlay = null;

	/// <summary>
	/// Texts, Btns and BtnImgs are the current dialog's contents; they are filled through the
	/// Create methods and emptied by Clear.
	/// </summary>
	public static List<TextOption> Texts = new List<TextOption>();
	public static List<ButtonOption> Btns = new List<ButtonOption>();
	public static List<ButtonImage> BtnImgs = new List<ButtonImage>();

	//update에서 표시할 정보 텍스트Idx는 정보입니다... 이변수는 여기다가 정보 넣으면 UPDATE에서 표시됨
	public static List<TextOption> TextInfos = new List<TextOption>();
	public static List<ButtonOption> BtnInfos = new List<ButtonOption>();
	public static List<GameObject> GOs = new List<GameObject>();
	public static List<int> Values = new List<int>();
	public static bool bDialogSound = true;

	public static string btnClose_Common = "Close_Common";

	public static void CreateText(TextOption txt) { Texts.Add(txt); }
	public static void CreateBtn(ButtonOption btn) { Btns.Add(btn); }
	public static void CreateBtnImg(ButtonImage btnImg) { BtnImgs.Add(btnImg); }

	public static void AddTextInfo(TextOption txt) { TextInfos.Add(txt); }
	public static void AddBtnInfo(ButtonOption btn) { BtnInfos.Add(btn); }
	public static void AddValue(int nValue) { Values.Add(nValue); }


	public static List<AnimationPlay> UIAniImages = new List<AnimationPlay>();

	//----알림창
	public static void DSMessageWarning(string DSMsg)
	{
		Clear();

		// The table entry supplies eleStringForProperty and alignment, then the initializer
		// overwrites Message with the given text.
		CreateText(new TextOption(404040020) { Message = DSMsg });

		ButtonOption btn = new ButtonOption();
		// Passing a null AudioSource picks the overload without a sound; the OK sound is then set
		// separately.
		btn.Set_CommonClose(0, null, 401010010);
		btn.SetButtonSound(BUTTON_SOUND.OK);
		CreateBtn(btn);
	}
	public static void DSMessageWarning(BF2TableElementString eleString)
	{
		Clear();
		CreateText(new TextOption() { eleStringForProperty = eleString, Message = eleString.GetString() });

		ButtonOption btn = new ButtonOption();
		btn.Set_CommonClose(0, null, 401010010);
		btn.SetButtonSound(BUTTON_SOUND.OK);
		CreateBtn(btn);
	}
	public static void DSMessageWarning(uint tableID)
	{
		// This forwards with an empty format array, so the table string is formatted with no
		// arguments.
		DSMessageWarning(tableID, true);
	}

	public static void DSMessageWarning(uint tableID, bool bIsUI_Popup, params object[] format)
	{
		Clear();

		TextOption txt = new TextOption(tableID);
		txt.Message = txt.eleStringForProperty.AppendFormat(0, format);
		CreateText(txt);

		ButtonOption btn = new ButtonOption();
		btn.Set_CommonClose(0, null, 401010010);
		btn.SetButtonSound(BUTTON_SOUND.OK);
		CreateBtn(btn);
	}

	public static void DSMessageWarning(uint tableID, MonoBehaviour mono, string method, params object[] format)
	{
		// BUTTON_SOUND.NONE selects the enum overload rather than the bool one, so this button
		// gets no audio.
		DSMessageWarning(tableID, mono, method, BUTTON_SOUND.NONE, format);
	}

	public static void DSMessageWarning(uint tableID, MonoBehaviour mono, string method, bool dialogSound, params object[] format)
	{
		Clear();
		// bDialogSound is set after Clear because Clear resets it to true.
		bDialogSound = dialogSound;

		TextOption txt = new TextOption(tableID);
		txt.Message = txt.eleStringForProperty.AppendFormat(0, format);

		CreateText(txt);

		ButtonOption btn = new ButtonOption();
		// Unlike the warnings above, this button calls the given script method instead of the
		// common close action.
		btn.Set(mono, method, 0, null, 401010010);
		btn.SetButtonSound(BUTTON_SOUND.OK);
		CreateBtn(btn);
	}
	public static void DSMessageWarning(uint tableID, MonoBehaviour mono, string method, BUTTON_SOUND btnSound, params object[] format)
	{
		Clear();

		TextOption txt = new TextOption(tableID);
		
		txt.Message = txt.eleStringForProperty.AppendFormat(0, format);

		CreateText(txt);

		ButtonOption btn = new ButtonOption();
		btn.Set(mono, method, 0, null, 401010010);
		btn.SetButtonSound(btnSound);
		CreateBtn(btn);
	}

	public static void DSMessageWarning(uint tableID, params object[] format)//알림창우선닫기
	{
		Clear();

		TextOption txt = new TextOption(tableID);
		txt.Message = txt.eleStringForProperty.AppendFormat(0, format);
		CreateText(txt);

		ButtonOption btn = new ButtonOption();
		btn.Set_CommonClose(0, null, 401010010);
		btn.SetButtonSound(BUTTON_SOUND.OK);
		CreateBtn(btn);
	}

	//----확인 (버튼)스크립트리턴,메소드실행,마지막 배열이 null인경우 기본
	public static void DSMessage2(uint tableID, MonoBehaviour methodScript, BUTTON_SOUND soundType, string method)
	{
		DSMessage2(tableID, methodScript, method, soundType, true);
	}

	//----확인 (버튼)스크립트리턴,메소드실행,마지막 배열이 null인경우 기본
	public static void DSMessage2(uint tableID, MonoBehaviour methodScript, string method, BUTTON_SOUND soundType, bool bIsUI_Popup, params object[] format)
	{
		Clear();

		TextOption txt = new TextOption(tableID);

		txt.Message = txt.eleStringForProperty.AppendFormat(0, format);

		CreateText(txt);

		ButtonOption btn = new ButtonOption();
		// btn is a struct, so CreateBtn stores a copy; reusing btn for the close button does not
		// change the entry already added.
		btn.Set(methodScript, method, 0, null, 401010010);
		btn.SetButtonSound(soundType);
		CreateBtn(btn);

		// The second button is the common close action using texture order 2 and the NO sound.
		btn.Set_CommonClose(2, null, 401010020);
		btn.SetButtonSound(BUTTON_SOUND.NO);
		CreateBtn(btn);
	}

	//----확인(버튼)카본창을 생성한다.(스크립트&함수,문구id,카본창id)								버튼(2) 확인 (강화) 버튼			문구
	public static void DSMessage3(uint tableID, MonoBehaviour scriptOK, string methodOK, MonoBehaviour scriptCenter, string methodCenter, uint btnCenterID)
	{
		// Uses the OK sound for the first button, the ETC sound for the center button, and no
		// format arguments.
		DSMessage3(tableID, scriptOK, methodOK, BUTTON_SOUND.OK, scriptCenter, methodCenter, BUTTON_SOUND.ETC, btnCenterID, true);
	}
	public static void DSMessage3(uint tableID, MonoBehaviour scriptOK, string methodOK, BUTTON_SOUND typeOK, MonoBehaviour scriptCenter, string methodCenter, BUTTON_SOUND typeCenter, uint btnCenterID, bool bIsUI_Popup, params object[] format)
	{
		Clear();

		TextOption txt = new TextOption(tableID);

		txt.Message = txt.eleStringForProperty.AppendFormat(0, format);

		CreateText(txt);

		ButtonOption btn = new ButtonOption();
		btn.Set(scriptOK, methodOK, 0, null, 401010010);

		btn.SetButtonSound(typeOK);
		CreateBtn(btn);

		// The center button uses texture order 1 and its label from btnCenterID; the same btn
		// value is reused after each copy is stored.
		btn.Set(scriptCenter, methodCenter, 1, null, btnCenterID);
		btn.SetButtonSound(typeCenter);
		CreateBtn(btn);

		btn.Set_CommonClose(2, null, 401010020);
		btn.SetButtonSound(BUTTON_SOUND.NO);
		CreateBtn(btn);
	}

	/// <summary>
	/// Clear resets every static field, including Size to zero, so a dialog built by any DSMessage
	/// helper starts with Size at zero.
	/// </summary>
	public static void Clear()
	{
		catchedFishInfo = null;
		animationPlay = null;
		Texts.Clear();
		Size = Vector2.zero;
		Btns.Clear();
		BtnImgs.Clear();
		currDialogType = SEUIType.NONE;
		TextInfos.Clear();
		BtnInfos.Clear();
		GOs.Clear();
		Values.Clear();
		bDialogSound = true;
		foreach (AnimationPlay a in UIAniImages)
		{
			// Null entries are skipped, and all entries are destroyed before the list is emptied.
			if(a != null)	a.Destroy();
		}
		UIAniImages.Clear();
	}

	public static void InitSEUIDialogOption()
	{
		// Clear runs first because it zeroes Size; the default 780 by 320 size is set afterwards.
		Clear();
		Size.Set(780, 320);
	}
}
