/*
 * Delegate types for passing asset helpers: two string mappings, typed loading, and asset-to-path
 * lookup.
 */
using System;

using UnityEngine;

public delegate string GUIDFromPathDelegate(string guid);
public delegate UnityEngine.Object LoadAssetDelegate(string path, System.Type type);
public delegate string PathFromGUIDDelegate(string path);
public delegate string GetAssetPathDelegate(UnityEngine.Object asset);
