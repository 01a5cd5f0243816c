/*
 * Describes one placed layer object on a stage map and builds a playable sprite or animation from
 * it. Load fills the fields from a binary record. CreateObject looks the object up in BF2Table by
 * folder type and ID and picks a data folder from the resource name. It tries SprMotManager sprite
 * data before animation data, then applies the loaded colour, position, angle, scale and start
 * frame.
 */
using UnityEngine;
using System;
using System.IO;

public class BF2Stage_Map_LayerInfo
{
    private uint uiID;
    private uint tableFolderType;
    private float angle;
    private float startFrame;
    private Color32 color;
    private Vector2 vScale;
    private Vector2 vPos;

    public BF2Stage_Map_LayerInfo()
    {
      angle = 0.0f;
      startFrame = 0.0f;
      // Opaque white and unit scale, so a layer that is never loaded draws untinted at natural
      // size.
      color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
      vScale = new Vector2(1f, 1f);
    }

    public uint UIID
    {
      get => uiID;
      set => uiID = value;
    }

    public uint TableFolderType
    {
      get => tableFolderType;
      set => tableFolderType = value;
    }

    public float Angle
    {
      get => angle;
      set => angle = value;
    }

    public float StartFrame
    {
      get => startFrame;
      set => startFrame = value;
    }

    public Color32 Color_
    {
      get => color;
      set => color = value;
    }

    public Vector2 VScale
    {
      get => vScale;
      set => vScale = value;
    }

    public void Load(BinaryReader br)
    {
      uiID = br.ReadUInt32();
      tableFolderType = br.ReadUInt32();
      // This value is read only to step past it in the stream and is not kept.
      uint num = br.ReadUInt32();
      // The stream stores colour as blue, green, red, alpha.
      color.b = br.ReadByte();
      color.g = br.ReadByte();
      color.r = br.ReadByte();
      color.a = br.ReadByte();
      vScale.x = br.ReadSingle();
      vScale.y = br.ReadSingle();
      vPos.x = br.ReadSingle();
      vPos.y = br.ReadSingle();
      angle = br.ReadSingle();
      startFrame = br.ReadSingle();
    }

    public void ApplyAttribute()
    {
    }

    public IPlayObjectManager CreateObject(int zLayer)
    {
      BF2TableElement element = BF2Table.shared.GetElement(tableFolderType, uiID);
      // A missing table entry is logged and gives null, while a non-resource entry gives null
      // without a log.
      if (element == null)
      {
        UnityEngine.Debug.Log((object) ("CreateObject can't find table" + uiID.ToString()));
        return (IPlayObjectManager) null;
      }
      if (!element.IsResType())
        return (IPlayObjectManager) null;
      BF2TableResElement bF2TableResElement = (BF2TableResElement) element;
      string resName = ((string) null);
      // The first match wins, so a name containing both WORLDMAP and SHOP_ maps to the world map
      // folder; names matching nothing fall back to the UI folder.
      if (bF2TableResElement.GetResName().IndexOf("WORLDMAP")>-1)
        resName = "data/01_worldmap/";
      else if (bF2TableResElement.GetResName().IndexOf("LOCAL_")>-1)
        resName = "data/02_localmap/";
      else if (bF2TableResElement.GetResName().IndexOf("CHARACTER")>-1)
        resName = "data/03_characters/";
      else if (bF2TableResElement.GetResName().IndexOf("FISH_")>-1)
        resName = "data/04_FISH/";
      else if (bF2TableResElement.GetResName().IndexOf("AQUARIUM_")>-1)
        resName = "data/05_AQUARIUM/";
      else if (bF2TableResElement.GetResName().IndexOf("MINI_")>-1)
        resName = "data/06_MINIGAME/";
      else if (bF2TableResElement.GetResName().IndexOf("UI_INGAME_")>-1)
        resName = "data/09_FLOATS/";
      else if (bF2TableResElement.GetResName().IndexOf("SHOP_")>-1)
        resName = "data/10_SHOP/";
      else
        resName = "data/07_UI/";
      // The prefixed path is the SprMotManager lookup key, while the created players receive the
      // bare resource name.
      string fileName = resName + bF2TableResElement.GetResName();
      int motionIndex = bF2TableResElement.GetMotionIndex();
      int spriteDataIdx = SprMotManager.GetSpriteDataIdx(0, fileName);
      int aniDataIdx = SprMotManager.GetAniDataIdx(0, fileName);
      // Animation data is tried only when no sprite index exists; null results if neither exists
      // or creation fails.
      if (spriteDataIdx != -1)
      {
        SpritePlay spritePlay = SpritePlay.CreateSpritePlay(SprMotManager.GetSprPtr(0, spriteDataIdx), motionIndex, bF2TableResElement.GetResName());
        if ((bool) spritePlay)
        {
          spritePlay.SetbAnimationEnd(false);
          // Sprites take startFrame directly, unlike the animation branch below, which steps
          // frames by hand.
          spritePlay.CreateMotionSetFrame(startFrame);
          spritePlay.SetColor((Color) color);
          spritePlay.SetTRS(vPos, angle, vScale);
          spritePlay.custumData = element.UIID;
          return (IPlayObjectManager) spritePlay;
        }
      }
      else if (aniDataIdx != -1)
      {
        // Depth is 10 minus zLayer, so layer 0 gets 10 and layer 3 gets 7.
        AnimationPlay animationPlay = AnimationPlay.CreateAnimationPlay(SprMotManager.GetAniDataPtr(0, aniDataIdx), motionIndex, bF2TableResElement.GetResName(), 10f - (float) zLayer);
        if ((bool) animationPlay)
        {
          animationPlay.SetColor((Color) color);
          animationPlay.SetTRS(vPos, angle, vScale);
          animationPlay.custumData = element.UIID;
          if ((double) startFrame != 0.0)
          {
            // Here startFrame is a fraction of the whole animation: with 200 total frames and
            // startFrame 0.25, FixedPlay runs 50 times before the object is returned.
            int num = (int) ((double) animationPlay.TotalFrame * (double) startFrame);
            for (int index = 0; index < num; ++index)
            {
              animationPlay.FixedPlay();
            }
          }
          return (IPlayObjectManager) animationPlay;
        }
      }
      return (IPlayObjectManager) null;
    }

    public void CreateAni_Default(BF2TableElement ele)
    {
      Vector2 vector2 = new Vector2((float) Screen.width, (float) Screen.height);
      ApplyAttribute();
    }
}
