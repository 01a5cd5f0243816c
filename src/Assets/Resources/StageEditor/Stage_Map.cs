/*
 * Builds a stage map from a binary stream by reading its index, game data, BGM, layers and
 * environment in a fixed order. Unless hierarchy creation is suppressed, it also hangs a map
 * GameObject under the play-object root, with one child per layer slot. Layers are stored under
 * the enum value parsed from their name, and empty slots are filled with blank named layers.
 * SetupResource then asks each layer to create its objects. On low devices it also flattens the
 * back layers into one captured image.
 */
using UnityEngine;
using System;

public class BF2Stage_Map
{
    private int mapIndex;
    private BF2Stage_GameDataBase gameData;
    private BF2Stage_Map_BGM BGM;
    private BF2Stage_Map_Enviroment Enviroment;
    /// <summary>
    /// Indexed by BF2STAGE_LAYER value. Load fills all ten slots when the hierarchy is created;
    /// otherwise every slot stays null.
    /// </summary>
    private BF2Stage_Map_Layer[] mapLayer = new BF2Stage_Map_Layer[10];
    public BF2Stage_Transform stageTransform;

    public BF2Stage_Map(SEBinaryReader br)
      : this(br, false)
    {
    }

    public BF2Stage_Map(SEBinaryReader br, bool bDontCreateHierarchy)
    {
      gameData = null;
      mapIndex = -1;
      BGM = new BF2Stage_Map_BGM();
      Enviroment = new BF2Stage_Map_Enviroment();
      Load(br, bDontCreateHierarchy);
    }

    public int MapIndex
    {
      get => mapIndex;
      set => mapIndex = value;
    }

    public BF2Stage_GameDataBase GetGameData() => gameData;

    public BF2Stage_Map_BGM GetBGM() => BGM;

    public BF2Stage_Map_Enviroment GetEnviroment() => Enviroment;

    public int GetStageMapLayerCount() => mapLayer.Length;

    /// <summary>
    /// Both insert methods reach the layer's own play-object manager, so they need the hierarchy
    /// built and the slot filled.
    /// </summary>
    public void InsertCustumObjectToLast(BF2STAGE_LAYER nLayer, IPlayObjectManager playObject) => mapLayer[(int)nLayer].stageTransform.playObjectManager.InsertToLast(playObject);

    public void InsertCustumObjectToFront(
      BF2STAGE_LAYER nLayer,
      IPlayObjectManager playObject)
    {
      mapLayer[(int)nLayer].stageTransform.playObjectManager.InsertToFront(playObject);
    }

    public BF2Stage_Map_Layer GetStageMapLayer(BF2STAGE_LAYER layer) => mapLayer[(int)layer];

    public int GetLayerCnt() => mapLayer.Length;

    public void SetupResource()
    {
      // Index 9 is skipped, so that layer gets no objects created here.
      for (int layer = 0; layer < GetLayerCnt(); ++layer)
      {
        if (layer != 9)
          mapLayer[layer].SetupResource(layer);
      }
      // The root's FixedUpdate runs once, after all layers are set up and before the low-device
      // merge.
      PlayObjectRoot.shared.FixedUpdate();
      if (!BF2Global.isLowDevice())
        return;
      MergeBackGround();
    }

    private void MergeBackGround()
    {
      if (StageManager.shared == null)
        return;
      // The front layers are hidden so that the capture below holds only the back layers; they are
      // shown again once the pixels are read.
      GetStageMapLayer(BF2STAGE_LAYER.C).stageTransform.gameObject.SetActive(false);
      GetStageMapLayer(BF2STAGE_LAYER.F1).stageTransform.gameObject.SetActive(false);
      GetStageMapLayer(BF2STAGE_LAYER.F1_5).stageTransform.gameObject.SetActive(false);
      GetStageMapLayer(BF2STAGE_LAYER.F2).stageTransform.gameObject.SetActive(false);
      GetStageMapLayer(BF2STAGE_LAYER.MINIGAME).stageTransform.gameObject.SetActive(false);
      // ReadPixels copies from RenderTexture.active, so the temporary texture must be both the
      // active texture and the camera target before the render.
      RenderTexture temporary = RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
      RenderTexture.active = temporary;
      // Only the current root is enabled during the manual render, and the flags are swapped back
      // straight after it.
      PlayObjectRoot.prevShared.enabled = false;
      PlayObjectRoot.shared.enabled = true;
      Camera.main.targetTexture = temporary;
      Camera.main.camera.Render();
      PlayObjectRoot.shared.enabled = false;
      PlayObjectRoot.prevShared.enabled = true;
      Texture2D texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
      texture2D.ReadPixels(new Rect(0.0f, 0.0f, Screen.width, Screen.height), 0, 0);
      texture2D.Apply();
      texture2D.Compress(true);
      // The camera target and the active texture are cleared before the temporary texture is
      // destroyed.
      Camera.main.targetTexture = (RenderTexture)null;
      RenderTexture.active = (RenderTexture)null;
      UnityEngine.Object.DestroyImmediate((UnityEngine.Object)temporary);
      GetStageMapLayer(BF2STAGE_LAYER.C).stageTransform.gameObject.SetActive(true);
      GetStageMapLayer(BF2STAGE_LAYER.F1).stageTransform.gameObject.SetActive(true);
      GetStageMapLayer(BF2STAGE_LAYER.F1_5).stageTransform.gameObject.SetActive(true);
      GetStageMapLayer(BF2STAGE_LAYER.F2).stageTransform.gameObject.SetActive(true);
      GetStageMapLayer(BF2STAGE_LAYER.MINIGAME).stageTransform.gameObject.SetActive(true);
      // With the image captured, the objects on the back layers are removed and replaced by a
      // single sprite on BG.
      GetStageMapLayer(BF2STAGE_LAYER.BG).stageTransform.GetPlayObjectManager().DestroyAllObject(false);
      GetStageMapLayer(BF2STAGE_LAYER.B3).stageTransform.GetPlayObjectManager().DestroyAllObject(false);
      GetStageMapLayer(BF2STAGE_LAYER.B2).stageTransform.GetPlayObjectManager().DestroyAllObject(false);
      GetStageMapLayer(BF2STAGE_LAYER.B1).stageTransform.GetPlayObjectManager().DestroyAllObject(false);
      GetStageMapLayer(BF2STAGE_LAYER.B0_5).stageTransform.GetPlayObjectManager().DestroyAllObject(false);
      SpritePlay entireImage = SpritePlay.CreateEntireImage((PlayObjectBase)GetStageMapLayer(BF2STAGE_LAYER.BG).stageTransform);
      entireImage.SetbAnimationEnd(true);
      entireImage.renderer.material.mainTexture = (Texture)texture2D;
      entireImage.renderer.material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DNone;
      // The sprite is 960 by 640 pixels, placed at its centre, 480 by 320.
      entireImage.SetScalePixel(960f, 640f);
      entireImage.SetPosition(480f, 320f);
      entireImage.SetColor(Color.white);
    }

    public void Load(SEBinaryReader br, bool bDontCreateHierarchy)
    {
      // Stream order is map index, one further int32, game data, BGM, layer count, each layer,
      // then environment. Reading out of this order misaligns everything after it.
      mapIndex = br.ReadInt32();
      int num1 = br.ReadInt32();
      gameData = new BF2Stage_GameData();
      gameData.Load(br);
      BGM.Load(br);
      int nLayerCount = br.ReadInt32();
      if (!bDontCreateHierarchy)
      {
        GameObject gameObject = new GameObject("Map : " + mapIndex);
        stageTransform = gameObject.AddComponent<BF2Stage_Transform>();
        // The map transform goes in at index 0 of the root manager.
        PlayObjectRoot.shared.playObjectManager.Insert(0, stageTransform);
      }
      for (int index = 0; index < nLayerCount; ++index)
      {
        // Without the hierarchy, each layer is read only to move past its bytes and is not kept.
        BF2Stage_Map_Layer mapLayer = new BF2Stage_Map_Layer(string.Empty, bDontCreateHierarchy);
        mapLayer.Load(br);
        if (!bDontCreateHierarchy)
        {
          // Enum.Parse throws for a name that is not a BF2STAGE_LAYER member; the layer's Load has
          // already upper-cased the name. A repeated name overwrites the earlier slot.
          BF2STAGE_LAYER enumOrder = (BF2STAGE_LAYER)Enum.Parse(typeof(BF2STAGE_LAYER), mapLayer.StrLayerName);
          stageTransform.playObjectManager.Insert((int)enumOrder, (IPlayObjectManager)mapLayer.stageTransform);
          this.mapLayer[(int)enumOrder] = mapLayer;
        }
      }
      if (!bDontCreateHierarchy)
      {
        // Every empty slot is filled, so GetStageMapLayer never returns null once the hierarchy
        // exists.
        for (int index = 0; index < 10; ++index)
        {
          if (this.mapLayer[index] == null)
          {
            BF2STAGE_LAYER key = (BF2STAGE_LAYER)index;
            this.mapLayer[index] = new BF2Stage_Map_Layer(key.ToString());
            stageTransform.playObjectManager.Insert((int)key, (IPlayObjectManager)this.mapLayer[index].stageTransform);
          }
        }
      }
      Enviroment.Load(br);
    }
}
