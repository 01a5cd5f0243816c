/*
 * Wraps the current BF2Stage map for the aquarium: it looks up a layer's transform or object
 * manager, moves objects between layers, tints layer C and reloads the stage. SetAquariumStage
 * loads another stage file but carries over every layer index below 10 except B0_5, B3 and C from
 * the old map. To do this it detaches those layers before the load and reinserts them afterwards.
 * SetAquariumStage_OnlyBGShine reloads the stage entirely and places the aquarium's lighting
 * animation on B0_5. The static shared instance is set in Awake and cleared in OnDestroy.
 */
using System;
using UnityEngine;
public class AquariumLayer : MonoBehaviour
{
	private string defaultAquaName = "AQUARIUM_01.BFS";
	/// <summary>
	/// Holds the detached layer transforms between the two loops of SetAquariumStage and is null
	/// otherwise.
	/// </summary>
	private BF2Stage_Transform[] mapLayers_Backup;
	public static AquariumLayer shared = null;
	public BF2Stage_Transform GetStageTransformByLayer(BF2STAGE_LAYER layer)
	{
		return BF2Stage.shared.GetCurrentMap().GetStageMapLayer(layer).stageTransform;
	}
	public PlayObjectManager GetPlayObjectManagerByLayer(BF2STAGE_LAYER layer)
	{
		return BF2Stage.shared.GetCurrentMap().GetStageMapLayer(layer).stageTransform.GetPlayObjectManager();
	}
	/// <summary>
	/// Clears AquariumPlay's animation dictionary and loads the stage. Then, if the aquarium's
	/// lighting ID has an ENV table entry, empties B0_5 and appends that entry's animation at (480,
	/// 320).
	/// </summary>
	public void SetAquariumStage_OnlyBGShine(string stageFileName)
	{
		AquariumPlay.shared.dicAniPlay.Clear();
		BF2Stage.SetInitStage("Maps/" + stageFileName, true);
		BF2TableElementObjEnv eLEMENT_ENV = BF2Table.shared.GetElement_ENV(AquariumPlay.shared.GetAquariumInfo().lightingID);
		if (eLEMENT_ENV != null)
		{
			AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
			string folderResourceName = AquariumPlay.shared.GetFolderResourceName(eLEMENT_ENV);
			int aniDataIdx = SprMotManager.GetAniDataIdx(0, folderResourceName);
			AnimationData aniDataPtr = SprMotManager.GetAniDataPtr(0, aniDataIdx);
			AnimationPlay animationPlay = AnimationPlay.CreateAnimationPlay(aniDataPtr, (int)eLEMENT_ENV.GetMotionIndex());
			AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).InsertToLast(animationPlay);
			animationPlay.SetPosition(new Vector2(480f, 320f));
		}
	}
	public void SetDefaultAquariumStage()
	{
		this.SetAquariumStage(this.defaultAquaName);
	}
	public void SetAquariumStage(string stageFileName)
	{
		// With no stage loaded yet, there are no layers to carry over, so the file is simply
		// loaded.
		if (BF2Stage.shared == null)
		{
			BF2Stage.SetInitStage("Maps/" + stageFileName, true);
			return;
		}
		BF2Stage_Map currentMap = BF2Stage.shared.GetCurrentMap();
		this.mapLayers_Backup = new BF2Stage_Transform[10];
		for (int i = 0; i < 10; i++)
		{
			BF2STAGE_LAYER bF2STAGE_LAYER = (BF2STAGE_LAYER)i;
			if (bF2STAGE_LAYER != BF2STAGE_LAYER.B0_5)
			{
				if (bF2STAGE_LAYER != BF2STAGE_LAYER.B3)
				{
					if (bF2STAGE_LAYER != BF2STAGE_LAYER.C)
					{
						// The kept layer's transform is saved, cleared from the map slot and
						// detached from its parent before the new stage is loaded.
						this.mapLayers_Backup[(int)bF2STAGE_LAYER] = currentMap.GetStageMapLayer(bF2STAGE_LAYER).stageTransform;
						currentMap.GetStageMapLayer(bF2STAGE_LAYER).stageTransform = null;
						this.mapLayers_Backup[(int)bF2STAGE_LAYER].Detach();
					}
				}
			}
		}
		BF2Stage bF2Stage = BF2Stage.SetInitStage("Maps/" + stageFileName, true);
		currentMap = BF2Stage.shared.GetCurrentMap();
		for (int j = 0; j < 10; j++)
		{
			BF2STAGE_LAYER bF2STAGE_LAYER2 = (BF2STAGE_LAYER)j;
			if (bF2STAGE_LAYER2 != BF2STAGE_LAYER.B0_5)
			{
				if (bF2STAGE_LAYER2 != BF2STAGE_LAYER.B3)
				{
					if (bF2STAGE_LAYER2 != BF2STAGE_LAYER.C)
					{
						// The new map's own objects on this layer are destroyed. The saved
						// transform is then put back in the slot and reinserted into the map root
						// at its saved position.
						currentMap.GetStageMapLayer(bF2STAGE_LAYER2).stageTransform.playObjectManager.DestroyAllObject(true);
						currentMap.GetStageMapLayer(bF2STAGE_LAYER2).stageTransform = this.mapLayers_Backup[(int)bF2STAGE_LAYER2];
						currentMap.stageTransform.playObjectManager.Insert(this.mapLayers_Backup[(int)bF2STAGE_LAYER2].nLayerInManager, this.mapLayers_Backup[(int)bF2STAGE_LAYER2]);
					}
				}
			}
		}
		this.mapLayers_Backup = null;
	}
	/// <summary>
	/// Returns MAX when the object's parent is not a stage transform. Otherwise the parent's name
	/// is parsed as a BF2STAGE_LAYER member name, and Enum.Parse throws if the name matches none.
	/// </summary>
	public BF2STAGE_LAYER GetBatchedLayerType(PlayObjectBase playObjectBase)
	{
		BF2Stage_Transform bF2Stage_Transform = playObjectBase.parentPlayObject as BF2Stage_Transform;
		if (bF2Stage_Transform == null)
		{
			return BF2STAGE_LAYER.MAX;
		}
		return (BF2STAGE_LAYER)Enum.Parse(typeof(BF2STAGE_LAYER), bF2Stage_Transform.name);
	}
	/// <summary>
	/// The object is detached first. A sortOrder of -1 appends it to the layer; any other value
	/// inserts it at that position.
	/// </summary>
	public void SetLayerObject(PlayObjectBase playObjectBase, BF2STAGE_LAYER nLayer, int sortOrder)
	{
		playObjectBase.Detach();
		if (sortOrder == -1)
		{
			this.GetStageTransformByLayer(nLayer).playObjectManager.InsertToLast(playObjectBase as IPlayObjectManager);
		}
		else
		{
			this.GetStageTransformByLayer(nLayer).playObjectManager.Insert(sortOrder, playObjectBase as IPlayObjectManager);
		}
	}
	public void SetAlphaBlendLayerC(bool blend)
	{
		// Layer C is drawn at half alpha when blend is true and fully opaque white otherwise.
		Color color = new Color(1f, 1f, 1f, 1f);
		if (blend)
		{
			color.a = 0.5f;
		}
		this.GetStageTransformByLayer(BF2STAGE_LAYER.C).SetColor(color);
	}
	private void Awake()
	{
		AquariumLayer.shared = this;
	}
	private void OnDestroy()
	{
		AquariumLayer.shared = null;
	}
}
