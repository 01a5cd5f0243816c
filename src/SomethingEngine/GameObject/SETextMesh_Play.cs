/*
 * Wraps an SETextMesh as a play object that the play-object hierarchy can animate, draw, hit-test
 * and lay out. The static CreateTextMeshPlay overloads instantiate the shared prefab and load text
 * through SETextMesh.SetTable. The overloads that take a parent also append the new object to that
 * parent's manager. FixedPlay refreshes the animation matrix and then steps the children, and
 * PlayRenderObject reads that matrix and the animated colour to draw the mesh pass by pass. The
 * layout helpers measure text with SETextMesh.GetSize to break it into lines or cut it off with
 * "...", write the result back into the mesh and return its height.
 */
using System;
using System.Text;
using UnityEngine;

public class SETextMesh_Play : PlayObjectBase, IPlayObjectManager
{
    /// <summary>
    /// Re-read from the same GameObject in Awake; the factory methods use it right after
    /// Instantiate to load the text.
    /// </summary>
    public SETextMesh textMesh;
    /// <summary>
    /// Reused on every draw. Only the 2D scale/rotation and translation entries are overwritten, so
    /// every other entry keeps its identity value.
    /// </summary>
    public Matrix4x4 drawMatrix4x4 = Matrix4x4.identity;

	public override enPlayObjectType GetPlayObjectType ()
	{
		return enPlayObjectType.TEXT;
	}

	public static SETextMesh_Play CreateTextMeshPlay(BF2TableElementString eleString)
	{
		GameObject objTemp = GameObject.Instantiate (SETextMesh.prefab_play) as GameObject;
		SETextMesh_Play textMeshTemp = objTemp.GetComponent<SETextMesh_Play> ();
        textMeshTemp.textMesh.SetTable(eleString);
		return textMeshTemp;
	}
    public static SETextMesh_Play CreateTextMeshPlay(uint tableID)
    {
        GameObject objTemp = GameObject.Instantiate(SETextMesh.prefab_play) as GameObject;
        SETextMesh_Play textMeshTemp = objTemp.GetComponent<SETextMesh_Play>();
        textMeshTemp.textMesh.SetTable(tableID);
        return textMeshTemp;
    }

    public static SETextMesh_Play CreateTextMeshPlay(BF2TableElementString eleString , int stringIndex)
    {
        GameObject objTemp = GameObject.Instantiate(SETextMesh.prefab_play) as GameObject;
        SETextMesh_Play textMeshTemp = objTemp.GetComponent<SETextMesh_Play>();
        textMeshTemp.textMesh.SetTable(eleString, stringIndex);
        return textMeshTemp;
    }

    public static SETextMesh_Play CreateTextMeshPlay(uint tableID, int stringIndex)
    {
        GameObject objTemp = GameObject.Instantiate(SETextMesh.prefab_play) as GameObject;
        SETextMesh_Play textMeshTemp = objTemp.GetComponent<SETextMesh_Play>();
        textMeshTemp.textMesh.SetTable(tableID , stringIndex) ;
        return textMeshTemp;
    }

    /// <summary>
    /// Unlike the parentless overloads above, this one and the two below also register the new
    /// object as the last child of the parent's manager.
    /// </summary>
    public static SETextMesh_Play CreateTextMeshPlay(PlayObjectBase playParentObject , uint tableID , int stringIndex)
    {
        GameObject objTemp = GameObject.Instantiate(SETextMesh.prefab_play) as GameObject;
        SETextMesh_Play textMeshTemp = objTemp.GetComponent<SETextMesh_Play>();
        textMeshTemp.textMesh.SetTable(tableID , stringIndex);
        playParentObject.playObjectManager.InsertToLast(textMeshTemp);
        return textMeshTemp;
    }

    public static SETextMesh_Play CreateTextMeshPlay(PlayObjectBase playParentObject , BF2TableElementString eleString)
    {
        GameObject objTemp = GameObject.Instantiate(SETextMesh.prefab_play) as GameObject;
        SETextMesh_Play textMeshTemp = objTemp.GetComponent<SETextMesh_Play>();
        textMeshTemp.textMesh.SetTable(eleString);
        playParentObject.playObjectManager.InsertToLast(textMeshTemp);
        return textMeshTemp;
    }

    public static SETextMesh_Play CreateTextMeshPlay(PlayObjectBase playParentObject , uint tableID = 0)
    {
        GameObject objTemp = GameObject.Instantiate(SETextMesh.prefab_play) as GameObject;
        SETextMesh_Play textMeshTemp = objTemp.GetComponent<SETextMesh_Play>();
        textMeshTemp.textMesh.SetTable(tableID);
        playParentObject.playObjectManager.InsertToLast(textMeshTemp);
        return textMeshTemp;
    }
	
	protected override void Awake() 
	{
        base.Awake() ;

        textMesh = GetComponent<SETextMesh>() ;
		// Unity's own render loop does not draw a disabled renderer, so the text appears only
		// through the explicit per-pass Render calls in PlayRenderObject.
		renderer.enabled = false;
	}

	public void FixedPlay()
	{
		// This object's matrix is updated before its children are stepped.
		UpdateAniMatrix ();

		playObjectManager.FixedPlay ();
	}
    public override void PlayRenderObject()
    {
        Color textColor = textMesh.GetColor();
        // Nothing is drawn when either the text colour or the animated colour is fully
        // transparent. Both checks come before any colour is changed, so these early returns leave
        // the mesh untouched.
        if (textColor.a == 0)
        {
            return;
        }

        Color outlineColor = textMesh.GetOutlineColor();

        if (aniColor.a == 0)
        {
            return;
        }
        // Colours are tinted component-wise by the animated colour for this draw only; for
        // example, text (1,1,1,1) times aniColor (1,0.5,0.5,0.5) draws (1,0.5,0.5,0.5). The
        // originals are restored after drawing so the tint does not compound from frame to frame.
        textMesh.SetColor(textColor * aniColor);
        textMesh.SetOutlineColor(outlineColor * aniColor);

        // Copies the 2D part of aniMatrix into the shader matrix with the y-related terms negated,
        // which flips the vertical axis; for example, a translation of (10, 20) in aniMatrix
        // becomes m03 = 10, m13 = -20.
        drawMatrix4x4.m00 = aniMatrix._11;
        drawMatrix4x4.m01 = -aniMatrix._21;
        drawMatrix4x4.m10 = -aniMatrix._12;
        drawMatrix4x4.m11 = aniMatrix._22;
        drawMatrix4x4.m03 = aniMatrix._31;
        drawMatrix4x4.m13 = -aniMatrix._32;

        renderer.material.SetMatrix("_DrawMatrix", drawMatrix4x4);

        // Each material pass is selected and drawn in turn with the same matrix and colours.
        for (int i = 0; i < renderer.material.passCount; ++i)
        {
            renderer.material.SetPass(i);
            renderer.Render(0);
        }

        textMesh.SetColor(textColor);
        textMesh.SetOutlineColor(outlineColor);
    }

	/// <summary>
	/// Covers this text only and ignores children. The rect is transformed as an oriented rect
	/// before its axis-aligned bounds are taken, so a rotated rect yields a larger box. Always
	/// returns true.
	/// </summary>
	public override bool GetBoundaryRectThisOnly ( out SERect rc , bool bApplyAniMatrix = false)
	{
		OrientedRect rcTemp = new OrientedRect (textMesh.GetRect ()) ;

		if ( bApplyAniMatrix )
			rcTemp.MultiplyMatrix (aniMatrix);

		rc = rcTemp.GetBoundaryRect ( ) ;
		return true ;
	}

    public override bool GetBoundaryRect( out SERect rc , bool bApplyAniMatrix = false )
    {
        OrientedRect rcTemp = new OrientedRect(textMesh.GetRect());

        if ( bApplyAniMatrix ) 
            rcTemp.MultiplyMatrix(aniMatrix);

        rc = rcTemp.GetBoundaryRect() ;

        // Starts from this text's own bounds and merges in each child that reports a bound,
        // passing the same matrix flag down.
        foreach (PlayObjectBase playChildObject in playObjectManager.listPlayObjectManager)
        {
			SERect rcChild = new SERect();
			if ( playChildObject.GetBoundaryRect (out rcChild , bApplyAniMatrix) )
			{
				rc.MergeRect (rcChild);
			}
        }

        return true;
    }


	/// <summary>
	/// The hit test always applies the animated matrix, whatever the bounds methods were asked for;
	/// it returns 0 on a hit and -1 on a miss.
	/// </summary>
	public override int checkCollisionWithPoint (Vector2 vPos)
	{
		OrientedRect rcTemp = new OrientedRect (textMesh.GetRect ()) ;
		rcTemp.MultiplyMatrix (aniMatrix);

		if ( rcTemp.PtInRect(vPos))
			return 0;

		return -1;
	}



    /// <summary>
    /// Each alignment setter sets the anchor and the matching line alignment together, and does
    /// nothing if textMesh is not assigned.
    /// </summary>
    public void SetRightUpAlignment()
    {
        if (textMesh == null)
        {
            return;
        }
        textMesh.SetAnchor(TextAnchor.UpperRight);
        textMesh.SetAlignment(TextAlignment.Right);
    }

    public void SetLeftCenterAlignment()
    {
        if (textMesh == null)
        {
            return;
        }
        textMesh.SetAnchor(TextAnchor.MiddleLeft);
        textMesh.SetAlignment(TextAlignment.Left);
    }

    public void SetRightCenterAlignment()
    {
        if (textMesh == null)
        {
			return;
		}
		textMesh.SetAnchor (TextAnchor.MiddleRight);
        textMesh.SetAlignment(TextAlignment.Right);

    }

	public void SetCenterUpAlignment()
	{
		if (textMesh == null)
		{
			return;
		}
		textMesh.SetAnchor (TextAnchor.UpperCenter);
        textMesh.SetAlignment(TextAlignment.Center);

	}

	public void SetLeftUpAlignment()
	{
		if (textMesh == null)
		{
			return;
		}
		textMesh.SetAnchor (TextAnchor.UpperLeft);
        textMesh.SetAlignment(TextAlignment.Left);

	}

	public void SetCenterAlignment()
	{
		if (textMesh == null)
		{
			return;
		}
		textMesh.SetAnchor (TextAnchor.MiddleCenter);
        textMesh.SetAlignment(TextAlignment.Center);

	}

	public void SetLeftLowerAlignment()
	{
		if (textMesh == null)
		{
			return;
		}
		textMesh.SetAnchor (TextAnchor.LowerLeft);
        textMesh.SetAlignment(TextAlignment.Left);

    }

	public GameObject GetGameObject()
	{
		return gameObject;
	}
	public PlayObjectManager GetPlayObjectManager()
	{
		return playObjectManager;
	}

	public void SetLayerInManager (int nLayer)
	{
		nLayerInManager = nLayer ;
	}

	public int GetLayerInManager ()
	{
		return nLayerInManager ;
	}

	public void Destroy()
	{
		// Destruction is handed to this object's manager.
		GetPlayObjectManager ().DestroyAllObject (true);

	}


    /// <summary>
    /// 출력할 text의 line의 갯수를 반환
    /// </summary>
    public int GetTextLineCount(int pixelWidth)
    {
        if (textMesh.GetText() == string.Empty)
        {
            return 0;
        }
        var targetText = new StringBuilder();
        targetText.Append(textMesh.strText);
        var width = 0f;
        // Non-empty text starts at one line and gains one for each '\n' character, so "ab\ncd"
        // gives 2.
        var lineNumber = 1;
        var charSize = Vector2.zero;
        for(var i = 0 ; i < targetText.Length ; i++)
        {
            charSize = textMesh.GetSize(targetText[i].ToString());

            if (width + charSize.x > pixelWidth || targetText[i] == '\n')
            {
                if (targetText[i] == '\n')
                {
                    lineNumber++;
                }
                width = charSize.x;
            }
            else
            {
                width += charSize.x;
            }
        }
        return lineNumber;
    }

    /// <summary>
    /// text에 라인이 엔터처리 되어있지 않은 text에 라인 엔터 처리를 해준다.(간격 체크가 정확하진 않음)
    /// </summary>
    public void SetTextMultiLineLength(int length)
    {
        // Words are packed onto a line until the line's character count exceeds length, and the
        // next word then starts a new line. For example, length 5 and "aa bb cc dd" gives "aa bb
        // \ncc dd ", with trailing spaces kept.
        var textArray = textMesh.strText.Split(' ');
        var newText = string.Empty;
        var tempText = string.Empty;
        foreach (var text in textArray)
        {
            if (tempText.Length > length)
            {
                newText += tempText + "\n";
                tempText = text + " ";
            }
            else
            {
                tempText += text + " ";
            }
        }

        newText += tempText;
        textMesh.SetText(newText);
    }

    /// <summary>
    /// non space 지역어 문장을 줄바꿈 처리 해준다
    /// 줄바꿈 처리만 (..) 처리 없음 문장이 길경우 창을 넘을 수 있다.
    /// returns text height;
    /// </summary>
    public int SetTextMultiLine_NonWord(string text, float pixelWidth)
    {
        if (text == string.Empty)
        {
            return 0;
        }
        var targetText = new StringBuilder();
        targetText.Append(text);

        var matchText = new StringBuilder();
        var charSize = Vector2.zero;
        var currentSize = 0.0f;
        for (var i = 0; i < targetText.Length; i++)
        {
            charSize = textMesh.GetSize(targetText[i].ToString());
            // A break is inserted before the first character that would push the line past
            // pixelWidth, or at a '\n'. For example, width 20 with 8-pixel characters turns "abcd"
            // into "ab", newline, "cd".
            if (currentSize + charSize.x > pixelWidth || targetText[i] == '\n')
            {
                // AppendLine writes Environment.NewLine, and an input '\n' is replaced by it
                // rather than copied.
                matchText.AppendLine();
                if (targetText[i] != '\n')
                {
                    matchText.Append(targetText[i]);
                }
                currentSize = charSize.x;
            }
            else
            {
                matchText.Append(targetText[i]);
                currentSize += charSize.x;
            }
        }
        textMesh.SetText(matchText.ToString());
        // Returns the measured height of the whole wrapped text, truncated to int.
        return (int)textMesh.GetSize(textMesh.strText).y;
    }

    /// <summary>
    /// space가 있는 일반적인 문장을 줄바꿈 처리 해준다
    /// 줄바꿈 처리만 (..) 처리 없음 문장이 길경우 창을 넘을 수 있다.
    /// </summary>
    public int SetTextMultiLine_ApplyWord(string text, float pixelWidth)
    {
        if (text == string.Empty)
        {
            return 0;
        }
        // Splits on single spaces only and writes each word back with a trailing space. A token
        // counts as a break only when it is exactly "\n", and the overflow test uses >= where the
        // character version uses >.
        var textArray = text.Split(' ');
        var currentSize = 0f;
        var tempText = string.Empty;
        foreach (var word in textArray)
        {
            var wordSize = textMesh.GetSize(word);
            if (currentSize + wordSize.x >= pixelWidth || word == "\n")
            {
                tempText += "\n";
                if (word != "\n")
                    tempText += word + " ";
                currentSize = wordSize.x;
            }
            else
            {
                tempText += word + " ";
                currentSize += wordSize.x;
            }
        }
        textMesh.SetText(tempText);

        return (int)textMesh.GetSize(textMesh.strText).y;
    }

    /// <summary>
    /// 지정된 pixel을 넘는 문장이면 뒤에 말줄임표를 붙인다.
    /// non space word 지역어 문장일경우 사용
    /// </summary>
    public int SetTextOneLine_NonWord(string text, float pixelWidth)
    {
        if (text == string.Empty)
        {
            return 0;
        }
        var targetText = new StringBuilder();
        targetText.Append(text);

        var matchText = new StringBuilder();
        var charSize = Vector2.zero;
        var currentSize = 0.0f;
        for (var i = 0; i < targetText.Length; i++)
        {
            charSize = textMesh.GetSize(targetText[i].ToString());
            // Stops at the first character that would overflow, or at the first '\n', drops the
            // rest and appends "..."; width 20 with 8-pixel characters turns "abcd" into "ab...".
            // Text that fits is set as is, without "...".
            if (currentSize + charSize.x > pixelWidth || targetText[i] == '\n')
            {
                matchText.Append("...");
                textMesh.SetText(matchText.ToString());
                return (int)textMesh.GetSize(textMesh.strText).y;
            }
            else
            {
                matchText.Append(targetText[i]);
                currentSize += charSize.x;
            }
        }
        textMesh.SetText(matchText.ToString());
        return (int)textMesh.GetSize(textMesh.strText).y;
    }

    /// <summary>
    /// 지정된 pixel을 넘는 문장이면 뒤에 말줄임표를 붙인다. 
    /// word가 있는 문장(일반문장)일경우 사용
    /// </summary>
    public int SetTextOneLine_ApplyWord(string text, float pixelWidth)
    {
        if (text == string.Empty)
        {
            return 0;
        }
        var textArray = text.Split(' ');
        var currentSize = 0f;
        var tempText = string.Empty;
        foreach (var word in textArray)
        {
            var wordSize = textMesh.GetSize(word);
            // The first word that would reach pixelWidth is dropped along with everything after
            // it, and "..." follows the words kept so far, which end in a space.
            if (currentSize + wordSize.x >= pixelWidth)
            {
                textMesh.SetText(tempText + "...");
                return (int)textMesh.GetSize(textMesh.strText).y;
            }
            else
            {
                var checkNewLile = false;
                var wordTemp = new StringBuilder();
                var cutTempText = new StringBuilder();
                wordTemp.Append(word);
                // A word that fits but contains '\n' keeps only its part before the newline and
                // then gets "..."; "x ab\ncd" becomes "x ab...".
                for (var i = 0; i < wordTemp.Length; i++)
                {
                    if (wordTemp[i] == '\n')
                    {
                        checkNewLile = true;
                        break;
                    }
                    else
                    {                        
                        cutTempText.Append(wordTemp[i]);
                    }
                }

                if (checkNewLile)
                {
                    textMesh.SetText(tempText + cutTempText.ToString() + "...");
                    return (int)textMesh.GetSize(textMesh.strText).y;
                }
                else
                {
                    tempText += word + " ";
                    currentSize += wordSize.x;
                }
            }
        }
        textMesh.SetText(tempText);
        return (int)textMesh.GetSize(textMesh.strText).y;
    }

}
