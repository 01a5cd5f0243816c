/*
 * Represents a tree of table folders read from a binary stream; each folder has a name, an
 * identity number, an element array and child folders. Load reads a folder's header and elements
 * and then recurses into each subfolder in turn. The stream is therefore consumed depth first, and
 * every element in the tree is created as the same type T. The collecting methods walk the tree in
 * the same order, adding this folder's matching elements before those of its subfolders to a list
 * the caller supplies.
 */
using UnityEngine;
using System.Collections.Generic;

public class BF2TableFolder
{
    string strFolderName;
    uint uiFolderIdentity;
    BF2TableElement[] elements;
    BF2TableFolder[] subfolders;

    public uint FolderIdentity { get { return uiFolderIdentity; } }

    /// <summary>
    /// Elements are cast with as, so an element that is not a T is added as null rather than
    /// skipped.
    /// </summary>
    public void GetElementsIncludeSubFolder<T>(List<T> listElement) where T : BF2TableElement
    {
        for (int i = 0; i < elements.Length; i++)
        {
            listElement.Add( elements[i] as T );
        }
        for ( int i = 0; i < subfolders.Length; i++ ) 
        {
            subfolders[i].GetElementsIncludeSubFolder<T>(listElement);
        }
    }

    public void GetElementsIncludeSubFolder(List<BF2TableElement> listElement)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            listElement.Add(elements[i]);
        }
        for (int i = 0; i < subfolders.Length; i++)
        {
            subfolders[i].GetElementsIncludeSubFolder(listElement);
        }
    }

    /// <summary>
    /// Adds only elements that have item info whose event flag is false; entries with null item
    /// info are left out.
    /// </summary>
    public void GetElementsIncludeSubFolder_Equip_ExceptionEvent(List<BF2TableElement> listElement)
    {
        BF2TableElementEquip elementEquip = null;
        for (int i = 0; i < elements.Length; i++)
        {
            elementEquip = elements[i] as BF2TableElementEquip;
            if ( elementEquip.ItemInfo != null) {
                if ( elementEquip.ItemInfo.IsEvent == false)
                    listElement.Add(elements[i]);
            }
        }
        for (int i = 0; i < subfolders.Length; i++)
        {
            subfolders[i].GetElementsIncludeSubFolder_Equip_ExceptionEvent(listElement);
        }
    }

    public void GetElementsIncludeSubFolder_OBJENV_ExceptionEvent(List<BF2TableElement> listElement)
    {
        BF2TableElementObjEnv elementObjEnv = null;
        for (int i = 0; i < elements.Length; i++)
        {
            elementObjEnv = elements[i] as BF2TableElementObjEnv;
            if (elementObjEnv.ItemInfo != null) {
                if (elementObjEnv.ItemInfo.IsEvent == false)
                    listElement.Add(elements[i]);
            }
        }
        for (int i = 0; i < subfolders.Length; i++)
        {
            subfolders[i].GetElementsIncludeSubFolder_OBJENV_ExceptionEvent(listElement);
        }
    }

    /// <summary>
    /// Adds non-event entries whose name contains the given text. An empty search string matches
    /// every name, because IndexOf returns 0 for it.
    /// </summary>
    public void GetElementsIncludeSubFolder_OBJENV_AddContainString(List<BF2TableElement> list, string addContainString)
    {
        BF2TableElementObjEnv elementObjEnv = null;
        for (int i = 0; i < elements.Length; i++)
        {
            elementObjEnv = elements[i] as BF2TableElementObjEnv;
            if (elementObjEnv.ItemInfo != null)
            {
                if (elementObjEnv.ItemInfo.IsEvent == false && elementObjEnv.STRNAME.IndexOf(addContainString) > -1 )
                    list.Add(elements[i]);
            }
        }
        for (int i = 0; i < subfolders.Length; i++)
        {
            subfolders[i].GetElementsIncludeSubFolder_OBJENV_AddContainString(list, addContainString);
        }
    }

    /// <summary>
    /// Returns the folder's own array, so changes made through it alter the folder.
    /// </summary>
    public BF2TableElement[] GetElements() { return elements; }

    public BF2TableFolder[] GetSubFolders() { return subfolders; }

    /// <summary>
    /// T must produce a BF2TableElement. Each element is built with new T and then fills itself
    /// from the reader, so its Load must consume exactly its own bytes for the next element to
    /// start in the right place.
    /// </summary>
    public void Load<T>(SEBinaryReader br) where T : new()
    {

        int currentPosition = br.ReadInt32();
        strFolderName = br.ReadBinaryString();

        uiFolderIdentity = br.ReadUInt32();

        int nElements = br.ReadInt32();
        elements = new BF2TableElement[nElements];
        for (int i = 0; i < nElements; i++)
        {
            elements[i] = new T() as BF2TableElement;
            elements[i].Load(br);
        }

        // Subfolders follow all of this folder's elements. Each one is loaded completely,
        // including its own subfolders, before the next one starts.
        int nSubFolders = br.ReadInt32();
        subfolders = new BF2TableFolder[nSubFolders];
        for (int i = 0; i < nSubFolders; i++)
        {
            subfolders[i] = new BF2TableFolder();
            subfolders[i].Load<T>(br);
        }
    }
}
