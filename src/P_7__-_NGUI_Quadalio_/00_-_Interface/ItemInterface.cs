/*
 * Delegate that loads a UnityEngine.Object by path and System.Type.
 */
using UnityEngine;

public delegate UnityEngine.Object AssetLoaderDelegate( string path, System.Type type );
