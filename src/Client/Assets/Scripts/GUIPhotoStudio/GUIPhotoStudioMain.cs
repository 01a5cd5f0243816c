/*
 * Builds and runs a photo-studio picker. Awake lays out a background, buttons, a preview animation
 * and a scrolling list keyed by ID. The list holds three fixed entries plus one for each stage row
 * of folder 30101 whose UIID ends in 0. Touches can select an entry, scroll the six visible rows,
 * exit to the world map, or start a snapshot for the selected ID. The static selectID carries the
 * choice into TouchBegin and outlives the component. SelectMap and Scroll both read dicList, so it
 * is filled before either is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIPhotoStudioMain : MonoBehaviour
{
	/// <summary>
	/// IDs of the three fixed list entries; they share one uint key space with stage UIIDs in
	/// dicList and in both animation switches.
	/// </summary>
	private const uint WORLD_MAP = 0;
	private const uint AQUARIUM = 1;
	private const uint SHINGEKI = 2;
	/// <summary>
	/// Number of list rows visible at once; Scroll keeps scrollIndex between 0 and dicList.Count
	/// minus this.
	/// </summary>
	private const int SHOW_SIZE = 6;
	
	private PlayObjectPanel panel;
	private SpritePlay sprBG;
	private SETextMesh_Play textTitle;
	private AnimationPlay aniWindowLayout;
	private AnimationPlay aniExample;
	private SETextMesh_Play textExplain;
	private SpritePlay sprExit;
	private SpritePlay sprSelect;
	private SETextMesh_Play textCaptionBG;
	private SpritePlay sprUpArrow;
	private SpritePlay sprDownArrow;
	/// <summary>
	/// First visible row, counted in dicList enumeration order; it changes only through Scroll.
	/// </summary>
	public int scrollIndex;
	/// <summary>
	/// Every selectable row keyed by its ID; the enumeration order of Values decides the row
	/// positions in Scroll.
	/// </summary>
	private Dictionary<uint, SETextMesh_Play> dicList = new Dictionary<uint, SETextMesh_Play>();
	
	/// <summary>
	/// Static, so the last choice outlives this component; SelectMap recolors the entry it names
	/// before replacing it.
	/// </summary>
	public static uint selectID = 0;
	
	#region extension
	/// <summary>
	/// Maps an ID to the small preview animation shown in aniExample; any ID not listed falls back
	/// to the small world-map animation.
	/// </summary>
	public static enPHOTOSTUDIO_ANI GetSmallAniForID(uint id)
	{
		switch (id)
		{
		case WORLD_MAP:
			return enPHOTOSTUDIO_ANI.S_WORLDMAP;
		case AQUARIUM:
			return enPHOTOSTUDIO_ANI.S_AQUARIUM;
		case SHINGEKI:
			return enPHOTOSTUDIO_ANI.S_SHINGEKI;
		case 301010010:
			return enPHOTOSTUDIO_ANI.S_MAP_1;
		case 301010020:
			return enPHOTOSTUDIO_ANI.S_MAP_2;
		case 301010030:
			return enPHOTOSTUDIO_ANI.S_MAP_3;
		case 301010040:
			return enPHOTOSTUDIO_ANI.S_MAP_4;
		case 301010050:
			return enPHOTOSTUDIO_ANI.S_MAP_5;
		case 301010060:
			return enPHOTOSTUDIO_ANI.S_MAP_6;
		case 301010070:
			return enPHOTOSTUDIO_ANI.S_MAP_7;
		case 301010080:
			return enPHOTOSTUDIO_ANI.S_MAP_8;
		case 301010090:
			return enPHOTOSTUDIO_ANI.S_MAP_9;
		}
		return enPHOTOSTUDIO_ANI.S_WORLDMAP;
	}
	
	/// <summary>
	/// Same mapping as GetSmallAniForID but to the full-size animations; here only the SHINGEKI
	/// branch of TouchBegin uses it.
	/// </summary>
	public static enPHOTOSTUDIO_ANI GetAniForID(uint id)
	{
		switch (id)
		{
		case WORLD_MAP:
			return enPHOTOSTUDIO_ANI.WORLDMAP;
		case AQUARIUM:
			return enPHOTOSTUDIO_ANI.AQUARIUM;
		case SHINGEKI:
			return enPHOTOSTUDIO_ANI.SHINGEKI;
		case 301010010:
			return enPHOTOSTUDIO_ANI.MAP_1;
		case 301010020:
			return enPHOTOSTUDIO_ANI.MAP_2;
		case 301010030:
			return enPHOTOSTUDIO_ANI.MAP_3;
		case 301010040:
			return enPHOTOSTUDIO_ANI.MAP_4;
		case 301010050:
			return enPHOTOSTUDIO_ANI.MAP_5;
		case 301010060:
			return enPHOTOSTUDIO_ANI.MAP_6;
		case 301010070:
			return enPHOTOSTUDIO_ANI.MAP_7;
		case 301010080:
			return enPHOTOSTUDIO_ANI.MAP_8;
		case 301010090:
			return enPHOTOSTUDIO_ANI.MAP_9;
		}
		return enPHOTOSTUDIO_ANI.WORLDMAP;
	}
	/// <summary>
	/// Both helpers load from one photo-studio sprite or animation file and pick the frame by the
	/// enum's integer value.
	/// </summary>
	public static SpritePlay CreatePhotoSprite(PlayObjectBase parent, enPHOTOSTUDIO_SPR index)
	{
		return SpritePlay.CreateSpritePlay(parent, BF2FilePath.MINIGAME + "PHOTOSTUDIO/MINI_PHOTOSTUDIO.ISP", (int)index);
	}
	public static AnimationPlay CreatePhotoAnimation(PlayObjectBase parent, enPHOTOSTUDIO_ANI index)
	{
		return AnimationPlay.CreateAnimationPlay(parent, BF2FilePath.MINIGAME + "PHOTOSTUDIO/MINI_PHOTOSTUDIO.ANI", (int)index);
	}
	#endregion
	
	#region implement monobehaviour
	// Use this for initialization
	void Awake()
	{
		// The background hangs from GUIPhotoStudioCustum.shared, not from the panel, so that field
		// must already be set when this Awake runs.
		sprBG = CreatePhotoSprite(GUIPhotoStudioCustum.shared, enPHOTOSTUDIO_SPR.BG);
		sprBG.SetPosition(480, 320);
		sprBG.SetScale(10000f, 10000f);
		
		panel = PlayObjectPanel.CreatePanel(GUIPhotoStudioCustum.shared, "GUIPhotoStudioMain");
		
		textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, 409040420, 0);
		textTitle.SetLeftCenterAlignment();
		textTitle.SetPosition(60, 60);
		
		aniWindowLayout = CreatePhotoAnimation(panel, enPHOTOSTUDIO_ANI.SYTATIA);
		aniWindowLayout.SetPosition(480, 320);
		
		aniExample = CreatePhotoAnimation(panel, enPHOTOSTUDIO_ANI.S_WORLDMAP);
		aniExample.SetPosition(300, 300);
		
		textExplain = SETextMesh_Play.CreateTextMeshPlay(panel, 409020050);
		textExplain.gameObject.SetActive(false);
		textExplain.SetPosition(70, 470);
		
		sprExit = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.NO, 401010160);
		sprExit.SetPosition(160, 590);
		
		sprSelect = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.YES, 409010010);
		sprSelect.SetPosition(800, 590);
		
		textCaptionBG = SETextMesh_Play.CreateTextMeshPlay(panel, 409040370);
		textCaptionBG.SetCenterAlignment();
		textCaptionBG.SetPosition(735, 155);
		
		sprUpArrow = CreatePhotoSprite(panel, enPHOTOSTUDIO_SPR.ARROW);
		sprUpArrow.SetScale(1, -1);
		sprUpArrow.SetPosition(735, 197);
		
		sprDownArrow = CreatePhotoSprite(panel, enPHOTOSTUDIO_SPR.ARROW);
		sprDownArrow.SetPosition(735, 480);
		
		dicList.Add(WORLD_MAP, SETextMesh_Play.CreateTextMeshPlay(panel, 409040380));
		dicList.Add(AQUARIUM, SETextMesh_Play.CreateTextMeshPlay(panel, 409040390));
		dicList.Add(SHINGEKI, SETextMesh_Play.CreateTextMeshPlay(panel, 409040430));
		
		BF2TableFolder tableFolder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101);
		
		foreach (BF2TableElementStage table in tableFolder.GetElements())
		{
			// Only UIIDs ending in 0 become entries: 301010010 is kept, 301010011 is skipped.
			if (table.UIID % 10 > 0)
				continue;
			
			UserStagePlayInfo info = UserStageInfo.shared.GetStageInfo(table.UIID);
			
			// Dictionary.Add throws on a duplicate key, so each kept UIID must differ from the
			// fixed IDs and from the other kept UIIDs.
			dicList.Add(table.UIID, SETextMesh_Play.CreateTextMeshPlay(panel, 409050010));
			dicList[table.UIID].textMesh.SetText(table.GetStringName().GetString());
			
			// A stage that was never cleared gets a lock sprite as a child of its row text, so the
			// sprite moves and hides with the row.
			if (info.clearCount == 0)
			{
				SpritePlay sprLock = CreatePhotoSprite(dicList[table.UIID], enPHOTOSTUDIO_SPR.LOCK);
				sprLock.SetPosition(-160, 0);
			}
		}
		
		foreach (SETextMesh_Play kv in dicList.Values)
		{
			kv.SetCenterAlignment();
		}
		
		// Highlights the world-map entry and shows its small animation; Scroll(-1) then clamps the
		// index to 0 and lays out the first SHOW_SIZE rows.
		SelectMap(WORLD_MAP);
		Scroll(-1);
		
		// Handlers are registered under key 1001, and OnDestroy removes them with the same key.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 1001);
		InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 1001);
	}
	
	bool BackPressed()
	{
		// While PlayObjectRoot.prevShared is set, the back press is swallowed without leaving the
		// scene; returning true in both paths marks it handled.
		if (PlayObjectRoot.prevShared != null)
			return true;
		
		BF2Sound.PlayButtonPush();
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
		
		return true;
	}
	
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Hit tests run in a fixed order and the first hit wins: exit, select, up arrow, down
		// arrow, then the visible list rows.
		if (sprExit.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
		{
			BackPressed();
			return true;
		}
		
		if (sprSelect.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
		{
			BF2Sound.PlayButtonPush();
			
			BF2TableElementStage table = BF2Table.shared.GetElement_STAGE(selectID);
			// An ID with no stage table row is always enabled; a stage ID is enabled only after at
			// least one clear. A disabled choice still consumes the touch.
			bool isEnable = false;
			
			if (table == null)
			{
				isEnable = true;
			}
			else
			{
				UserStagePlayInfo info = UserStageInfo.shared.GetStageInfo(selectID);
				if (info.clearCount > 0)
				{
					isEnable = true;
				}
			}
			
			if (isEnable == true)
			{
				if (selectID == WORLD_MAP)
				{
					PhotoStudioMakeSnapshot.MakeSnapshot(SCENE_LEVEL_NAME.WORLD_MAP);
				}
				else if (selectID == AQUARIUM)
				{
					PhotoStudioMakeSnapshot.MakeSnapshot(SCENE_LEVEL_NAME.AQUARIUM_PREVIEW);
				}
				else if (selectID == SHINGEKI)
				{
					// SHINGEKI also hands its full-size animation index to PhotoPreviewManager
					// before the snapshot call; every other stage ID is passed to
					// StagePreviewManager instead.
					PhotoPreviewManager.photoAniIndex = (int)GUIPhotoStudioMain.GetAniForID(selectID);
					PhotoStudioMakeSnapshot.MakeSnapshot(SCENE_LEVEL_NAME.PHOTO_PREVIEW);
				}
				else
				{
					StagePreviewManager.stagePreview = selectID;
					PhotoStudioMakeSnapshot.MakeSnapshot(SCENE_LEVEL_NAME.STAGE_PREVIEW);
				}
			}
			return true;
		}
		
		// The arrows use checkCollisionWithPoint, where -1 means a miss, rather than the
		// boundary-rect test used for the buttons.
		if (sprUpArrow.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
		{
			BF2Sound.PlayButtonPush();
			Scroll(-1);
			return true;
		}
		
		if (sprDownArrow.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
		{
			BF2Sound.PlayButtonPush();
			Scroll(1);
			return true;
		}
		
		foreach (KeyValuePair<uint, SETextMesh_Play> kv in dicList)
		{
			// Rows hidden by Scroll are skipped, so an off-screen row cannot be selected.
			if (kv.Value.gameObject.activeSelf == false)
				continue;
			
			if (kv.Value.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
			{
				BF2Sound.PlayButtonPush();
				SelectMap(kv.Key);
				return true;
			}
		}
		
		// Nothing was hit, so the touch is reported as unhandled.
		return false;
	}
	
	void Scroll(int dir)
	{
		// The lower clamp runs first and the upper clamp second, so the upper bound wins; with 10
		// rows, index 4 plus 1 gives 5, which is clamped to 10 - 6 = 4.
		scrollIndex += dir;
		if (scrollIndex < 0)
			scrollIndex = 0;
		if (dicList.Count - SHOW_SIZE < scrollIndex)
			scrollIndex = dicList.Count - SHOW_SIZE;
		
		// count is the zero-based row number; rows from scrollIndex to scrollIndex + SHOW_SIZE - 1
		// are shown 40 units apart from y 237, so with scrollIndex 4, row 6 lands at 237 + 80 =
		// 317.
		int count = -1;
		
		foreach (SETextMesh_Play v in dicList.Values)
		{
			count++;
			
			if (count < scrollIndex || count >= scrollIndex + SHOW_SIZE)
			{
				v.gameObject.SetActive(false);
			}
			else
			{
				v.gameObject.SetActive(true);
				v.SetPosition(735, 237 + 40 * (count - scrollIndex));
				// Refreshes the moved row together with its children, including any lock sprite.
				v.UpdateAnimationRecursively();
			}
		}
	}
	
	void SelectMap(uint id)
	{
		// Unknown IDs are ignored, and the current selection stays as it was.
		if (dicList.ContainsKey(id) == false)
			return;
		
		BF2TableElementString tableMAP_LEVEL_NORMAL = BF2Table.shared.GetElement_STRING(409050010);
		// The previous selection is reset to the normal string color before selectID changes, then
		// the new entry gets the highlight color.
		dicList[selectID].textMesh.SetColor(tableMAP_LEVEL_NORMAL.color);
		
		BF2TableElementString tableMAP_LEVEL_OVER = BF2Table.shared.GetElement_STRING(409050020);
		dicList[id].textMesh.SetColor(tableMAP_LEVEL_OVER.color);
		
		selectID = id;
		aniExample.SetAnimation((int)GetSmallAniForID(id));
		
		BF2TableElementStage tableStage = BF2Table.shared.GetElement_STAGE(id);
		// The explain text appears only for a stage ID that was never cleared, formatted with the
		// stage name in both slots; fixed entries and cleared stages hide it.
		if (tableStage == null)
		{
			textExplain.gameObject.SetActive(false);
		}
		else
		{
			UserStagePlayInfo info = UserStageInfo.shared.GetStageInfo(id);
			if (info.clearCount == 0)
			{
				textExplain.textMesh.SetAppendFormatInTable(0, new object[]{ tableStage.GetStringName().GetString(), tableStage.GetStringName().GetString() });
				textExplain.gameObject.SetActive(true);
			}
			else
				textExplain.gameObject.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		InputControl.shared.DEL_DelegateMethod(1001);
		InputControl.shared.DEL_DelegateMethod_BackPressed(1001);
	}
	#endregion
}
