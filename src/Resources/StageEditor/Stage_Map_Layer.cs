/*
 * Holds one map layer: its name, width, perspective ratio and list of layer objects. It can also
 * own a BF2Stage_Transform GameObject, which the objects are attached to when SetupResource runs
 * after Load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BF2Stage_Map_Layer
{
    private List<BF2Stage_Map_LayerInfo> listLayerObject = new List<BF2Stage_Map_LayerInfo>();
    private string strLayerName;
    private float width;
    private float perspectiveRatio;
    public BF2Stage_Transform stageTransform;

    public BF2Stage_Map_Layer(string layerName)
      : this(layerName, false)
    {
    }

    /// <summary>
    /// Without the hierarchy, stageTransform stays null and SetupResource cannot be used.
    /// </summary>
    public BF2Stage_Map_Layer(string layerName, bool bDontCreateHierarchy)
    {
      if (!bDontCreateHierarchy)
      {
        GameObject gameObject = new GameObject(layerName);
        stageTransform = gameObject.AddComponent<BF2Stage_Transform>();
      }
      strLayerName = layerName;
      width = 0.0f;
      perspectiveRatio = 0.0f;
    }

    public void SetWidth(float width, float mapWidth)
    {
      this.width = width;
      // This is the ratio of layer width to map width; for example, 1920 over 960 gives 2. A zero
      // mapWidth yields infinity or NaN rather than an exception.
      perspectiveRatio = width / mapWidth;
    }

    public float GetWidth() => width;

    public float GetPerspectiveRatio() => perspectiveRatio;

    public BF2Stage_Map_LayerInfo MakeLayerObject()
    {
      listLayerObject.Add(new BF2Stage_Map_LayerInfo());
      return listLayerObject[listLayerObject.Count - 1];
    }

    public int GetLayerObjectCnt() => listLayerObject.Count;

    public BF2Stage_Map_LayerInfo GetLayerObject(int index) => listLayerObject[index];

    public void eraseLayerObject(int index) => listLayerObject.RemoveAt(index);

    public string StrLayerName
    {
      get => strLayerName;
      set => strLayerName = value;
    }

    public void Load(SEBinaryReader br)
    {
      strLayerName = br.ReadBinaryString().ToUpper();
      // Unity's bool conversion skips the rename when no GameObject was created.
      if ((bool) stageTransform)
        stageTransform.gameObject.name = strLayerName;
      // Width and ratio are taken as stored, not recomputed through SetWidth.
      width = br.ReadSingle();
      perspectiveRatio = br.ReadSingle();
      int num = br.ReadInt32();
      for (int index = 0; index < num; ++index)
      {
        listLayerObject.Add(new BF2Stage_Map_LayerInfo());
        // Indexing by the loop counter assumes the list was empty before Load.
        listLayerObject[index].Load(br);
      }
    }

    public void SetupResource(int layer_num)
    {
      for (int index = 0; index < GetLayerObjectCnt(); ++index)
      {
        IPlayObjectManager adjustObject = listLayerObject[index].CreateObject(layer_num);
        // Each created object goes in at its list position, which keeps the file order.
        stageTransform.GetPlayObjectManager().Insert(index, adjustObject);
      }
    }
}
