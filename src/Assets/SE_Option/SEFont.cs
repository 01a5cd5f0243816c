/*
 * Groups sized fonts so a requested size resolves to the smallest entry at or above it, clamped to
 * the group's range; fontInfos must be ascending by size and MakeIndexing run before lookup.
 */
using UnityEngine;

public class SEFontInfo
{
	public Font font;
	public int size;

	BF2TableElementString tableVirtual;
	public SETextMesh_Play textPlay;
	
	public SEFontInfo(Font font_, int size_)
	{
		font = font_;
		size = size_;
	}
	
	/// <summary>
	/// Outside play mode nothing is built; otherwise a hidden rich-text mesh for strSet is created
	/// and kept across scene loads.
	/// </summary>
	public void CharacterReserve(int fontIndex, string strSet)
	{
		if( !Application.isPlaying )
			return;

		tableVirtual = BF2TableElementString.MakeVirtualTable(strSet, fontIndex, size);
		tableVirtual.bRichText = true;
		textPlay = SETextMesh_Play.CreateTextMeshPlay(tableVirtual);
		textPlay.gameObject.SetActive(false);
		textPlay.name = font.name;
		GameObject.DontDestroyOnLoad(textPlay.gameObject);
	}
}

public class SEFontGroup
{
	public int fontIndex;
	public SEFontInfo[] fontInfos;
	
	protected SEFontInfo[] fontBySize;
	
	public SEFontGroup(int fontIndex_)
	{
		fontIndex = fontIndex_;
	}
	
	public SEFontInfo this[int size] {
		get {
			if( size <= fontInfos[0].size )
				return fontInfos[0];
			else if( size >= fontInfos[fontInfos.Length - 1].size )
				return fontInfos[fontInfos.Length - 1];
			
			return fontBySize[size];
		}
	}
	
	public void MakeIndexing()
	{
		// Each slot maps to the first entry whose size is at least its index: with sizes 10 and
		// 20, slot 15 holds the 20 entry.
		fontBySize = new SEFontInfo[fontInfos[fontInfos.Length - 1].size];
		for( int i = 0 ; i < fontBySize.Length ; ++i )
		{
			int saveIndex = 0;
			for( int j = 0 ; j < fontInfos.Length ; ++j )
			{
				if( i <= fontInfos[j].size )
				{
					saveIndex = j;
					break;
				}
			}
			fontBySize[i] = fontInfos[saveIndex];
		}
	}
}
