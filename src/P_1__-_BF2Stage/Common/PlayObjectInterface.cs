/*
 * Exposes a GameObject, its PlayObjectManager, a manager layer number, FixedPlay and Destroy.
 */
using UnityEngine;

public interface IPlayObjectManager
{
	GameObject GetGameObject();
	PlayObjectManager GetPlayObjectManager();
	void SetLayerInManager( int nLayer );
	int GetLayerInManager();
	void FixedPlay();
	void Destroy();
}
