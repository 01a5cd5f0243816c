/*
 * Runs a shark mini-game effect from a pool of shark animations that move between three lists:
 * idle or emerging in listShark, rising in listAttack, dying in listDie. Attack and CreateShark
 * spawn an emerge clip at a random castable cell. When that clip ends, PlayEndDelegate_Shark turns
 * it into a rising attacker. FixedUpdate spawns and moves attackers faster as the game timer
 * grows, and resolves hits on the angler or the top edge into a death clip. The end delegate then
 * returns the dead shark to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectMinigameShark : MonoBehaviour
{
	/// <summary>
	/// Singleton set in Awake and cleared in OnDestroy.
	/// </summary>
	public static EffectMinigameShark shared = null;
	
	/// <summary>
	/// Idle sharks plus sharks still playing an emerge clip; CreateShark reuses only the inactive
	/// ones.
	/// </summary>
	private List<AnimationPlay> listShark = new List<AnimationPlay>();
	private List<AnimationPlay> listAttack = new List<AnimationPlay>();
	private List<AnimationPlay> listDie = new List<AnimationPlay>();
	
	private float fBaseAttackSpeed = 5;
	private float fBaseBornTiming = 0.5f;
	
	private bool bSharkAttack;
	public bool bShowFishGroup;
	
	private int sharkAttackCount;
	private float fSharkBornTime;
	void Awake()
	{
		shared = this;
		
		// Preallocates 30 inactive sharks; CreateShark adds more if none is free.
		for(int i=0;i < 30;i++)
		{
			CreateAnimationPlay();
		}
	}
	
	private AnimationPlay CreateAnimationPlay()
	{
		AnimationPlay ani = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINI_SHARK.ANI");
		ani.gameObject.SetActive(false);
		// Every shark reports clip end here, which drives its move from one list to the next.
		ani.playEndDelegate = PlayEndDelegate_Shark;
		listShark.Add(ani);		
		return ani;
	}
	
	void PlayEndDelegate_Shark(PlayObjectBase obj)
	{
		AnimationPlay ani = obj as AnimationPlay;
		// Emerge clips 11, 7 and 3 come from CreateShark. The branch order matters: crossing fTime
		// 10 gives clip 18, crossing 130 keeps the clip, and then counts divisible by 20 or 7 give
		// 16 or 15. Count 0 gives 16, 14 gives 15, and 20 gives 16 because that test comes first.
		// Otherwise the clip advances by 2 after 100 s and by 1 before, so 11 becomes 13 or 12.
		if(ani.CurrAniIdx == 11 || ani.CurrAniIdx == 7 || ani.CurrAniIdx == 3)
		{			
			if(GUIStageMinigameSharkAttack.shared.fPrevTime < 10 && GUIStageMinigameSharkAttack.shared.fTime >= 10)
			{
				ani.SetAnimation(18);
				ani.Detach();
				BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.C, ani);				
			}
			else if(GUIStageMinigameSharkAttack.shared.fPrevTime < 130 && GUIStageMinigameSharkAttack.shared.fTime >= 130)
			{
				
			}
			else if(sharkAttackCount%20 == 0)
			{
				ani.SetAnimation(16);
				ani.Detach();
				BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.C, ani);
			}
			else if(sharkAttackCount%7 == 0)
			{
				ani.SetAnimation(15);
				ani.Detach();
				BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.C, ani);
			}
			else if(GUIStageMinigameSharkAttack.shared.fTime >= 100)
			{
				ani.SetAnimation(ani.CurrAniIdx+2);
			}
			else
			{				
				ani.SetAnimation(ani.CurrAniIdx+1);
			}
			
			sharkAttackCount++;
			// Keeps the facing sign but drops the depth-based size, so -0.7 becomes -1.
			ani.SetScale(ani.GetScale().x/Mathf.Abs(ani.GetScale().x), 1);
			ani.SetMaxLoopCnt(0);
			ani.bEndAnimation = false;			
			// Restarts the attacker below the screen at x 30–930; FixedUpdate raises its y.
			ani.SetPosition(30 + UnityEngine.Random.Range(0f, 900f), -100);
			listAttack.Add(ani);
			listShark.Remove(ani);
			
		}	
		else if(ani.CurrAniIdx == 14 || ani.CurrAniIdx == 10 || ani.CurrAniIdx == 6 || ani.CurrAniIdx == 17)
		{
			ani.gameObject.SetActive(false);
			ani.Detach();
			listDie.Remove(ani);
			listShark.Add(ani);
		}
	}
	
	public void SharkAttackStart()
	{
		bSharkAttack = true;
	}
	
	public void SharkAttackEnd()
	{
		bSharkAttack = false;
	}
	
	public void Attack(int count)
	{
		BF2Stage_Cell cell = (BF2Stage.shared.GetMap(0).GetGameData() as BF2Stage_GameData).GetCell();
		
		int activeCount = 0;
		for(int i = 0;i < listShark.Count;i++)
		{
			if(listShark[i].gameObject.activeSelf || listShark[i].bActiveReserved)
			{
				activeCount++;
			}
		}
		// Counts every shark in use so the total never exceeds castingEnableCount. With 10 allowed
		// and 8 in use, a request for 5 becomes 2, and a negative result spawns nothing.
		activeCount += listDie.Count;
		activeCount += listAttack.Count;
		
		if(count > cell.castingEnableCount - activeCount)
		{
			count = cell.castingEnableCount - activeCount;
		}
		
		int createCnt = 0;
		while(count > 0)
		{
			// Picks random cells again until one has casting enabled.
			int cellIndex = UnityEngine.Random.Range(0, cell.cellInfo.Length);
			
			if(!cell.cellInfo[cellIndex].bCastingEnable)
			{				
				continue;
			}
			
			CreateShark(cell.cellInfo[cellIndex].CellCenterPosition());
			
			createCnt++;
			count--;
		}
	}
	
	private void CreateShark(Vector2 vPosition)
	{
		AnimationPlay ani = null;
		
		foreach(AnimationPlay aniTemp in listShark)
		{
			if(aniTemp.gameObject.activeSelf)
			{
				continue;
			}
			ani = aniTemp;
			break;
		}
		if(ani == null)
		{
			ani = CreateAnimationPlay();
		}
		
		// Chooses clip 11 with 60% odds, 7 with 30% and 3 with 10%.
		int randomVal = UnityEngine.Random.Range(0,100);
		if(randomVal < 60)
		{
			ani.SetAnimation(11);
		}
		else if(randomVal < 90)
		{
			ani.SetAnimation(7);
		}
		else
		{
			ani.SetAnimation(3);
		}
		
		float power = CELL_CASTING_POWER.GetCastingPower(vPosition).y;
		
		// Maps casting power y to size: 0 gives 1, 0.25 gives 0.75, and 0.5 gives 0.5.
		float fScale = 1-power*2;
		fScale = 0.5f + fScale*0.5f;
				
		BF2Stage.shared.GetCurrentMap().InsertCustumObjectToFront(BF2STAGE_LAYER.C, ani);
		// Mirrors half the sharks horizontally by the sign of the x scale.
		if(UnityEngine.Random.Range(0,100) < 50)
		{
			ani.SetScale(fScale, Mathf.Abs(fScale));
		}
		else
		{
			ani.SetScale(-fScale, Mathf.Abs(fScale));
		}
		
		ani.bEndAnimation = false;
		ani.SetMaxLoopCnt(1);		
		ani.SetPosition(vPosition);
		ani.UpdateAnimationRecursively();
		ani.gameObject.SetActive(true);
		
		// Per-shark speed factor in 1–1.5, used by FixedUpdate.
		ani.custumData = UnityEngine.Random.Range(1f, 1.5f);
	}
	
	void FixedUpdate()
	{
		// Nothing moves or spawns while paused, before the play-info popup finishes, or while the
		// AL effect shows.
		if(BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0)
		{
			return;
		}
		
		if(!GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd())
		{
			return;
		}
		
		if(GUIStageMinigameSharkAttack.shared.aniALEffect.gameObject.activeSelf)
		{
			return;
		}
		
		float fSpeedRate = 1;
		float fPitchRate = 1;
		// Speed and music pitch rise in steps with fTime; fTime 45 gives speed 1.6 and pitch 1.4.
		if(GUIStageMinigameSharkAttack.shared.fTime >= 130)
		{
			fSpeedRate = 3;
			fPitchRate = 2;
		}
		else if(GUIStageMinigameSharkAttack.shared.fTime >= 100)
		{
			fSpeedRate = 2.2f;
			fPitchRate = 1.8f;
		}
		else if(GUIStageMinigameSharkAttack.shared.fTime >= 60)
		{
			fSpeedRate = 1.9f;
			fPitchRate = 1.6f;
		}
		else if(GUIStageMinigameSharkAttack.shared.fTime >= 40)
		{
			fSpeedRate = 1.6f;
			fPitchRate = 1.4f;
		}
		else if(GUIStageMinigameSharkAttack.shared.fTime >= 20)
		{
			fSpeedRate = 1.3f;
			fPitchRate = 1.2f;
		}

		if(bSharkAttack)
		{
			BGMScript.shared.audio.pitch = fPitchRate;
		
			fSharkBornTime += Time.deltaTime;
			// Spawns once every 0.5/speed seconds and keeps the remainder. At speed 2.2 the
			// interval is about 0.227 s, so a 0.5 s step spawns two sharks with about 0.045 s left
			// over.
			while(fSharkBornTime > fBaseBornTiming/fSpeedRate)
			{
				fSharkBornTime -= (fBaseBornTiming/fSpeedRate);
				Attack(1);
			}
		}
		
		// The rise per fixed step is 5 × speed × custumData, or 1.5 times that for fast clips. It
		// is not scaled by deltaTime; 5 × 1.3 × 1.2 gives 7.8.
		float fDeltaUp = fBaseAttackSpeed * fSpeedRate;
		List<AnimationPlay> removeList = new List<AnimationPlay>();
		foreach(AnimationPlay ani in listAttack)
		{
			bool bFast = ani.CurrAniIdx == 16 || ani.CurrAniIdx == 15 || ani.CurrAniIdx == 18;
			float fPosY = ani.GetPosition().y;

			if(bFast)
			{
				fPosY += fDeltaUp * (float)ani.custumData *1.5f;
			}
			else
			{
				fPosY += fDeltaUp * (float)ani.custumData;
			}

			bool bDie = false;
			// Normal attackers stop at 600 and die there; fast clips 15, 16 and 18 instead leave
			// above 700 and are pooled without a death clip.
			if(fPosY > 600 && !bFast)
			{
				fPosY = 600;
				
				if(ani.CurrAniIdx == 12 || ani.CurrAniIdx == 13)
				{
					bDie = true;
				}
				else if(ani.CurrAniIdx == 8 || ani.CurrAniIdx == 9)
				{
					bDie = true;
				}
				else 
				{
					bDie = true;
				}
			}
			else if(fPosY > 700)
			{
				ani.Detach();
				ani.gameObject.SetActive(false);				
				removeList.Add(ani);
				listShark.Add(ani);
				continue;
			}
			else if(bSharkAttack)
			{
				// Hits are tested with the "CHIN" track when it exists, otherwise with the whole
				// animation.
				PlayObjectBase playObjectBase = ani.GetAniTrackPlayObjectBaseForName("CHIN");
				if(playObjectBase == null)
				{
					playObjectBase = ani;
				}
				
				if(playObjectBase.checkCollisionWithObject(SharkAngler.shared.animationPlay))
				{
					if(ani.CurrAniIdx == 12 || ani.CurrAniIdx == 13)
					{
						// AddStamina's result decides whether the shark dies.
						bDie = SharkAngler.shared.AddStamina(-0.2f);
					}
					else if(ani.CurrAniIdx == 8 || ani.CurrAniIdx == 9)
					{
						bDie = SharkAngler.shared.AddStamina(-0.4f);
					}
					else if(ani.CurrAniIdx == 4 || ani.CurrAniIdx == 5)
					{
						bDie = SharkAngler.shared.AddStamina(-1);
					}
					else if(ani.CurrAniIdx == 16)
					{
						GUIStageMinigameSharkAttack.shared.AddCoin(10);
						bDie = true;
					}
					else if(ani.CurrAniIdx == 15)
					{
						bDie = true;
						GUIStageMinigameSharkAttack.shared.AddCoin(2);
					}
					else if(ani.CurrAniIdx == 18)
					{
						// The item shark is taken on contact and pooled at once.
						GUIStageMinigameSharkAttack.shared.GetItem();
						bDie = false;
						ani.Detach();
						ani.gameObject.SetActive(false);
						removeList.Add(ani);
						listShark.Add(ani);
						continue;
					}
				}
			}
			
			if(bDie)
			{
				// The death clip and points follow the size: 12/13 small, 8/9 medium, coin clips
				// none, and the rest big.
				if(ani.CurrAniIdx == 12 || ani.CurrAniIdx == 13)
				{
					ani.SetAnimation(14);
					GUIStageMinigameSharkAttack.shared.AddPoint(enSHARK_TYPE.SMALL);
				}
				else if(ani.CurrAniIdx == 8 || ani.CurrAniIdx == 9)
				{
					ani.SetAnimation(10);
					GUIStageMinigameSharkAttack.shared.AddPoint(enSHARK_TYPE.MEDIUM);
				}
				else if(ani.CurrAniIdx == 16 || ani.CurrAniIdx == 15)
				{
					ani.SetAnimation(17);
				}
				else
				{
					ani.SetAnimation(6);
					GUIStageMinigameSharkAttack.shared.AddPoint(enSHARK_TYPE.BIG);
				}
					
				ani.SetMaxLoopCnt(1);
				ani.bEndAnimation = false;
				PlayObjectRoot.dicPlayEndDelegate.Remove(ani);
				
				removeList.Add(ani);
				listDie.Add(ani);
			}
			
			ani.SetPosition(ani.GetPosition().x, fPosY);
		}
		// Removal is deferred because listAttack cannot change while it is being enumerated.
		foreach(AnimationPlay ani in removeList)
		{
			listAttack.Remove(ani);
		}		
	}

	/// <summary>
	/// Turns every current attacker into a fast coin shark: 15 for small and medium, 16 for the
	/// others.
	/// </summary>
	public void DoAllStar()
	{
		foreach(AnimationPlay ani in listAttack)
		{
			if(ani.CurrAniIdx == 12 || ani.CurrAniIdx == 13)
			{
				ani.SetAnimation(15);
			}
			else if(ani.CurrAniIdx == 8 || ani.CurrAniIdx == 9)
			{
				ani.SetAnimation(15);
			}
			else
			{
				ani.SetAnimation(16);
			}
		}
	}
	void OnDestroy()
	{
		shared = null;
	}
}
