/*
 * Loads a stage from a binary resource into one shared component that holds the stage header and
 * an array of maps, and exposes the current map's grid of fishing cells. SetInitStage creates that
 * component or unloads it, then reads the file in order: version, header, map count and each map.
 * It then prepares the current map's resources and, unless told not to, picks its music. The grid
 * is a flat array with a row stride of CELL_COUNT.WIDTH, where rows below FARLINE are full height
 * and later rows are half height. The static helper classes convert between cell indices, screen
 * positions, casting power and distances. Cell methods reach neighbouring cells through
 * BF2Stage.shared's current map, so a stage must be loaded first.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;



public class BF2Stage : MonoBehaviour
{
	/// <summary>
	/// Singleton that SetInitStage creates on its first call; later calls reuse it after calling
	/// UnLoad.
	/// </summary>
	static public BF2Stage shared = null;

	/// <summary>
	/// Null after UnLoad until Load fills it, so GetMap and GetCurrentMap need a loaded stage.
	/// </summary>
	BF2Stage_Map[] maps;
	/// <summary>
	/// Load resets this to 0, and SetCurrentMap changes it only after a bounds check.
	/// </summary>
	int currentMapIndex;
	
	BF2Stage_Info stageInfo = new BF2Stage_Info();

	public bool viewCell = false;
	

	void Awake()
	{
		
	}

		
	// 스테이지 셀 정보 반환
	public BF2Stage_Cell GetCellInfo()
	{		
		// This direct cast throws if the current map's game data is not a BF2Stage_GameData. The
		// cell methods below use 'as' instead.
		BF2Stage_GameData gameData = (BF2Stage_GameData)GetMap(currentMapIndex).GetGameData();
		return gameData.GetCell();
	}
	
	// 스테이지 지정 및 정보 로드
	static public BF2Stage SetInitStage( string strStageName )
	{
		return SetInitStage(strStageName, false);
	}

	/// <summary>
	/// strStageName must name a readable stage resource, because the step after Load indexes the
	/// maps array that Load fills.
	/// </summary>
	static public BF2Stage SetInitStage( string strStageName, bool nonSetBGM )
	{
		if(shared == null) {
			GameObject gobj = new GameObject("BF2Stage");
			shared = gobj.AddComponent<BF2Stage>();
		}
		else {
			// Destroys the play objects of the previous stage's maps before the new file is read
			// into the same component.
			shared.UnLoad();
		}
		
		shared.Load(strStageName);
		
		shared.GetCurrentMap().SetupResource();
		
		
		if(!nonSetBGM)
			shared.SetBGM();
		
		return shared;
	}

	/// <summary>
	/// Uses only the first BGM entry. A name containing a dot loses its last four characters, so
	/// "theme01.ogg" is loaded from Resources as "Sound/BGM/theme01". Only the clip is assigned
	/// here, and nothing is played.
	/// </summary>
	public void SetBGM()
	{
		if(BGMScript.shared != null)
		{
			if( BF2Stage.shared.GetCurrentMap().GetBGM().GetBGMInfoCount() > 0 )
			{
				String filepath = BF2Stage.shared.GetCurrentMap().GetBGM().GetBGMInfo(0).FileName ;			
				if( filepath.Contains(".") ) filepath = filepath.Remove( filepath.Length - 4, 4 ) ;			
				BGMScript.shared.audio.clip = Resources.Load( "Sound/BGM/" + filepath ) as AudioClip ; 				
			}
			else
			{
				// A map with no BGM entries clears the clip, so music from the previous stage is
				// not kept.
				BGMScript.shared.audio.clip = null;
			}			
		}
	}


	// 스테이지 기본 정보 반환
	public BF2Stage_Info	GetStageInfo()
	{
		return stageInfo ;
	}

	// 레이어 데이터 반환
	public BF2Stage_Map		GetMap( int mapIndex )
	{
		return maps[ mapIndex ];
	}

	public BF2Stage_Map		GetCurrentMap()
	{
		return maps[ currentMapIndex ];
	}

	public bool	SetCurrentMap( int currMapIndex )
	{
		// An out-of-range index returns false and leaves the current map unchanged.
		if( currMapIndex < 0 || currMapIndex >= maps.Length )	return false ;
		currentMapIndex = currMapIndex ;
		return true ;
	}

	/// <summary>
	/// Reads only the header (a version int, then the info block) without building maps. If the
	/// resource is missing, stageinfo is left untouched.
	/// </summary>
	static public void LoadStageInfo(string stageName, BF2Stage_Info stageinfo) {
		SEBinaryReader br = SEBinaryReader.GetBinaryReaderFromResources( stageName );
		if( br == null )	return ;
		
		// The version is read only to move the reader past it.
		int version = br.ReadInt32() ;
		
		stageinfo.Load( br ) ;
	}
	
	public void	UnLoad()
	{
		stageInfo = new BF2Stage_Info();
		if( maps != null )
		{
			for( int i = 0 ; i < maps.Length ; i ++ )
			{
				// Maps without a stageTransform have no play objects to destroy.
				if (maps[i].stageTransform == null)
					continue;
				
				maps[i].stageTransform.playObjectManager.DestroyAllObject(true);
			}
		}
		
		maps = null ;
				
	}

	public void Load( string stageFileName )
	{
		Load( stageFileName, false );
	}


	/// <summary>
	/// The reader is sequential, so the order must match the file: int32 version, stage info, int32
	/// map count, then each map in turn. If the resource is missing, the method returns before
	/// touching stageInfo or maps.
	/// </summary>
	public void	Load( string stageFileName, bool bDontCreateHierarchy )
	{
		SEBinaryReader br = SEBinaryReader.GetBinaryReaderFromResources( stageFileName );
		if( br == null )	return ;

		int version = br.ReadInt32() ;

		stageInfo.Load( br ) ;
		
		int mapCount = br.ReadInt32() ;
		maps = new BF2Stage_Map[ mapCount ] ;
		for( int i = 0 ; i < mapCount ; i ++ )
		{
			maps[ i ] = new BF2Stage_Map( br, bDontCreateHierarchy );
			// MapIndex records the map's position in the file, the same index GetMap and
			// SetCurrentMap use.
			maps[ i ].MapIndex = i ;
		}
		
		currentMapIndex = 0;
	}
	
	void	Start()
	{
		
	}
	
	void	Update()
	{		
	}
	
	void CELL_DRAWVIEW()
	{
		if(viewCell)
		{
			BF2Stage_Cell cellInfo = GetCellInfo();
			
			float x = 120f;
			float y = 60f;
			float farY = 300f;
			
			float nearX = x + 840f;
			float nearY = y + 420f;
			
			int i = 0;
			
			for (i = 0; i < 9; i++) {
				Vector2 a = new Vector2(x, y + i*30f);
				Vector2 b = new Vector2(nearX, y + i*30f);
				
				Debug.DrawLine(a, b);
			}
			
			for (i = 0; i < 13; i++) {
				Vector2 a = new Vector2(x, farY + i*15f);
				Vector2 b = new Vector2(nearX, farY + i*15f);
				
				Debug.DrawLine(a, b);
			}
			
			for (i = 0; i < 29; i++) {
				Vector2 a = new Vector2(x + i*30f, y);
				Vector2 b = new Vector2(x + i*30f, nearY);
				
				Debug.DrawLine(a, b);
			}		
			
			
			
		}
	}

	/// <summary>
	/// Draws the same grid layout as CELL_DRAWVIEW, in red one-pixel lines through
	/// Drawing.DrawLine_, for use during GUI drawing.
	/// </summary>
	void CELL_DRAWVIEW_GUI()
	{
		if(viewCell)
		{
			BF2Stage_Cell cellInfo = GetCellInfo();
			
			float x = 120f;
			float y = 60f;
			float farY = 300f;
			
			float nearX = x + 840f;
			float nearY = y + 420f;
			
			int i = 0;
			
			Vector2 a = Vector2.zero, b = Vector2.zero;
			
			for (i = 0; i < 9; i++) {
				a = new Vector2(x, y + i*30f);
				b = new Vector2(nearX, y + i*30f);
				
				Drawing.DrawLine_(a, b, Color.red, 1.0f );
			}
			
			for (i = 0; i < 13; i++) {
				a = new Vector2(x, farY + i*15f);
				b = new Vector2(nearX, farY + i*15f);
				
				Drawing.DrawLine_(a, b, Color.red, 1.0f );
			}
			
			for (i = 0; i < 29; i++) {
				a = new Vector2(x + i*30f, y);
				b = new Vector2(x + i*30f, nearY);
				
				Drawing.DrawLine_(a, b, Color.red, 1.0f );
			}
			
		}
	}
}

/// <summary>
/// Grid dimensions in cells. WIDTH is the row stride of the flat cell array. Valid cells are
/// columns LEFT..RIGHT-1 (4..31) and rows BOTTOM..TOP-1 (2..21). Rows from FARLINE (10) upward are
/// half height.
/// </summary>
public class CELL_COUNT {
	
	public static int WIDTH = 32;	// 타일 가로
	public static int HEIGHT = 45;	// 타일 세로
	
	public static int LEFT = 4;		// 낚시차원에서 가측면 영역 패치 제외
	public static int BOTTOM = 2;	// 낚시차원에서 가측면 영역 패치 제외
	
	public static int FARLINE = BOTTOM+8;
	public static int TOP = BOTTOM+20;
	public static int RIGHT = 32;	// 낚시차원에서 가측면 영역 패치 제외
};

/// <summary>
/// These statics are computed once from CELL_COUNT during type initialization, so later changes to
/// CELL_COUNT do not update them.
/// </summary>
public class CELL_SIZE {
	public static float FEET_TO_METER = 0.3048f;
	public static float PIXEL_TO_FEET = 1f / 2;
	public static float FEET_TO_PIXEL = 2;
	
	public static float WIDTH = 30f;
	public static float HEIGHT = 30;
	
	public static float WIDTH_FEET = 30f * PIXEL_TO_FEET;
	public static float HEIGHT_FEET = 30f * PIXEL_TO_FEET;
	
	/// <summary>
	/// sqrt(30²+30²) ≈ 42.43 px, times 0.5 plus 1, gives about 22.21 feet. That is one cell's
	/// diagonal, subtracted from cast lengths.
	/// </summary>
	public static float CATCH_AREA_FEET = new Vector2(WIDTH, HEIGHT).magnitude * PIXEL_TO_FEET + 1;
	
	public static float HEIGHT2 = HEIGHT / 2;
	/// <summary>
	/// 10 full rows × 30 px = 300 px. Positions below this are in full-height rows.
	/// </summary>
	public static float NEAR_CELLS_HEIGHT = CELL_COUNT.FARLINE*HEIGHT;
	
	/// <summary>
	/// Gives x=120, y=60, width (32-4)×30 = 840, and height (10-2)×30 + (22-10)×15 = 240 + 180 =
	/// 420.
	/// </summary>
	public static Rect VALID_CELL_ENTIRE_RECT = new Rect(CELL_COUNT.LEFT*WIDTH, CELL_COUNT.BOTTOM*HEIGHT, (CELL_COUNT.RIGHT-CELL_COUNT.LEFT)*WIDTH,
														(CELL_COUNT.FARLINE-CELL_COUNT.BOTTOM)*HEIGHT+(CELL_COUNT.TOP-CELL_COUNT.FARLINE)*HEIGHT2);
	
	/// <summary>
	/// Runs from (120,60) to (960,480), dx 840 and dy 420, so the distance is about 939.15 px.
	/// </summary>
	public static float MAX_DISTANCE = Vector2.Distance(new Vector2(CELL_COUNT.LEFT*WIDTH, CELL_COUNT.BOTTOM*HEIGHT), 
													   new Vector2(CELL_COUNT.RIGHT*WIDTH, CELL_COUNT.FARLINE*HEIGHT+(CELL_COUNT.TOP-CELL_COUNT.FARLINE)*HEIGHT2));
	
	public static float MAX_DISTANCE_X = (CELL_COUNT.RIGHT-CELL_COUNT.LEFT)*WIDTH;
	public static float MAX_DISTANCE_Y = (CELL_COUNT.FARLINE-CELL_COUNT.BOTTOM)*HEIGHT+(CELL_COUNT.TOP-CELL_COUNT.FARLINE)*HEIGHT2;

	public static float GetPixelLengthFromLB(Vector2 vWorldPosition) {
		return GetFeetLengthFromLB(vWorldPosition)*FEET_TO_PIXEL;
	}
	
	/// <summary>
	/// Undoes the casting-power scaling, which with XRate and YRate at 0.5 leaves x = dx/2 and y =
	/// dy. For example, 200 px right of and 100 px past the left-bottom corner gives
	/// sqrt(100²+100²) ≈ 141.4 px × 0.5 ≈ 70.7 feet.
	/// </summary>
	public static float GetFeetLengthFromLB(Vector2 vWorldPosition) {
		Vector2 v = CELL_CASTING_POWER.GetCastingPower(vWorldPosition);
		float x = v.x*MAX_DISTANCE_X;
		float y = v.y*MAX_DISTANCE_Y*2;
		
		return new Vector2(x, y).magnitude*PIXEL_TO_FEET;
	}
	
	/// <summary>
	/// Removes the catch area and clamps at zero. The value is returned unconverted for Hangul and
	/// converted to metres otherwise, so 70.7 feet becomes 48.5, then about 14.78 m.
	/// </summary>
	public static float GetLocalizeLengthFromLB(Vector2 vWorldPosition) {
		float length = GetFeetLengthFromLB(vWorldPosition) - CATCH_AREA_FEET;
		if(length < 0) length = 0;
		if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL) return length;
		
		return length*FEET_TO_METER;
	}
}

public class CELL_POSITION {
	/// <summary>
	/// (120, 60) in top-down layout pixels. Callers pass it through BF2Screen.FlipY before
	/// comparing it with screen positions.
	/// </summary>
	public static Vector2 LEFT_BOTTOM = new Vector2(CELL_COUNT.LEFT*CELL_SIZE.WIDTH, CELL_COUNT.BOTTOM*CELL_SIZE.HEIGHT);
};

public class CELL_CASTING_POWER {
	/// <summary>
	/// YRate is computed from XRate only once at initialization, so changing XRate later does not
	/// change YRate.
	/// </summary>
	public static float XRate = 0.5f;
	public static float YRate = 1 - XRate;
	
	/// <summary>
	/// Measures the offset from the flipped left-bottom corner. x grows to the right, and y grows
	/// as the point's y falls below the corner's. Each is divided by its maximum span and weighted,
	/// so a point at the far corner gives (0.5, 0.5).
	/// </summary>
	public static Vector2 GetCastingPower(Vector2 vCastingPoint) {
		Vector2 vLeftBottom = BF2Screen.FlipY(CELL_POSITION.LEFT_BOTTOM);
		return new Vector2( (vCastingPoint.x - vLeftBottom.x) / CELL_SIZE.MAX_DISTANCE_X * XRate,
						   (vLeftBottom.y - vCastingPoint.y) / CELL_SIZE.MAX_DISTANCE_Y * YRate );
	}
	
	/// <summary>
	/// Inverse of GetCastingPower. For example, power (0.25, 0) gives x = 0.25/0.5×840 + corner.x =
	/// corner.x + 420, with y at the corner's y.
	/// </summary>
	public static Vector2 GetCastingPowerToCastingPoint(Vector2 vCastingPower) {
		Vector2 vLeftBottom = BF2Screen.FlipY(CELL_POSITION.LEFT_BOTTOM);
		return new Vector2( (vCastingPower.x / XRate * CELL_SIZE.MAX_DISTANCE_X) + vLeftBottom.x,
						   -(vCastingPower.y / YRate * CELL_SIZE.MAX_DISTANCE_Y - vLeftBottom.y) );
	}
}

public class	BF2CellFish
{
	public uint		fishID;
	/// <summary>
	/// Loaded from a single byte (0..255), but cellTotalFish sums it across cells, so an int is
	/// needed.
	/// </summary>
	public int		probability;
	public byte		sizeLevel;
	
	public BF2CellFish()
	{
		fishID = 0 ;
		probability = 0 ;
		sizeLevel = 0 ;
	}
	
	public	BF2CellFish( uint id, byte pro, byte level )
	{
		fishID = id ;
		probability = pro ;
		sizeLevel = level ;		
	}
	
	/// <summary>
	/// Record layout: uint32 fish ID, one byte probability and one byte size level, six bytes in
	/// all.
	/// </summary>
	public void	Load( BinaryReader br )
	{
		fishID = br.ReadUInt32 ();
		probability = br.ReadByte ();
		sizeLevel = ( byte ) br.ReadByte ();
		return;
	}	
};

	
/// <summary>
/// cellPosX and cellPosY are set by BF2Stage_Cell.Load from the cell's array index, not read from
/// the file.
/// </summary>
public class	BF2Stage_Cell_Info
{
	// 열 수 + m_nWidth * 행 수 값으로 매칭 되어 있음
	public int			cellPosX ;
	public int			cellPosY ;	
	
	public bool			bCastingEnable ;			// 캐스팅 가능함

	public byte			deepLevel ;					// 수심 단계 ( 미터로 전환 시 ( firstWaterDepth + (deepLevel-1) * waterDepthGap ), 전체 이펙트 수평 이동 값 ( noneEffectWidht + (deepLevel-1) * substanceWidht )
	public bool			bFishGroup ;
	/// <summary>
	/// Set to 3 when the cell's fish group is activated, and decremented by
	/// DecreaseFishGroupActivationCount. At zero the cell leaves the active list.
	/// </summary>
	public int			activateFishGroupCount ;
	public bool			bGoldenFish ;				// 황금 셀
	public bool			bIsShowFishGroup ;			// 배치시킨 셀
	public List<BF2CellFish>	listFish = new List<BF2CellFish>() ;

	/// <summary>
	/// Scans the 3×3 neighbourhood, column by column, and returns the first fish-group cell that
	/// qualifies. Neighbours outside the valid grid come back null and are skipped. When both
	/// StageManager and EffectTube exist, the activation count is ignored. Otherwise a cell with a
	/// count of 0 is passed over and the scan goes on.
	/// </summary>
	public	BF2Stage_Cell_Info	GetFishGroupAreaCenterCell(bool bOnlyShowFishGroup)
	{
		BF2Stage_Cell cellInfo = (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell();
		for(int x = cellPosX - 1; x <= cellPosX + 1; ++x)
			for(int y = cellPosY - 1; y <= cellPosY + 1; ++y) {
				BF2Stage_Cell_Info cell = cellInfo.GetCellInfo(x, y);
				if(cell == null) continue;
				
				if(cell.bFishGroup && (cell.bIsShowFishGroup || !bOnlyShowFishGroup)) {
					if(StageManager.shared != null && EffectTube.shared != null) {
						return cell;
					}
					else {
						if(cell.activateFishGroupCount > 0)
							return cell;	
					}
				}
			}
		
		return null;
	}
	
	/// <summary>
	/// A placed cell itself never counts. Unlike GetFishGroupAreaCenterCell, the first fish-group
	/// neighbour found decides the result, so a zero-count neighbour gives false even if a later
	/// one is active.
	/// </summary>
	public bool	isFishGroupArea
	{
		get {
			if(bIsShowFishGroup)
				return false;
			
			BF2Stage_Cell cellInfo = (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell();
			for(int x = cellPosX - 1; x <= cellPosX + 1; ++x)
				for(int y = cellPosY - 1; y <= cellPosY + 1; ++y) {
					BF2Stage_Cell_Info cell = cellInfo.GetCellInfo(x, y);
					if(cell == null) continue;
					if(cell.bFishGroup) {
						if(StageManager.shared != null && EffectTube.shared != null) {
							return true;
						}
						
						return cell.activateFishGroupCount > 0;
					}
				}
			return false;
		}
	}
	
	/// <summary>
	/// Decrements every active fish-group neighbour in scan order until one reaches zero. That one
	/// is removed from listFishGroup_Activate and the method stops. With neighbours A=2 and B=1, A
	/// becomes 1 and B becomes 0 and is removed.
	/// </summary>
	public void DecreaseFishGroupActivationCount()
	{
		BF2Stage_Cell cellInfo = (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell();
		for(int x = cellPosX - 1; x <= cellPosX + 1; ++x)
			for(int y = cellPosY - 1; y <= cellPosY + 1; ++y) {
				BF2Stage_Cell_Info cell = cellInfo.GetCellInfo(x, y);
				if(cell == null) continue;
				if(cell.bFishGroup && cell.activateFishGroupCount > 0) {
					--cell.activateFishGroupCount;
					if(cell.activateFishGroupCount == 0) {
						cellInfo.listFishGroup_Activate.Remove(cell);
						return;
					}
				}
			}	
	}
	
	public int GetFishCnt()
	{
		return listFish.Count ;
	}
	
	/// <summary>
	/// Appends a zeroed entry (ID 0, probability 0) that the caller fills in.
	/// </summary>
	public BF2CellFish	makeFish()
	{
		listFish.Add( new BF2CellFish() );
		return listFish[ listFish.Count -1 ];
	}
	
	public void	removeFish(int index)
	{
		listFish.RemoveAt( index );
	}
	
	/// <summary>
	/// Weighted random pick over this cell's fish probabilities. Extra key-fish chance comes from
	/// water depth and equipment, and cellTotalFish serves as a fallback.
	/// </summary>
	public uint		GetBiteFishRandom(bool bWaterDepthActivate)
	{
		float all = 0.0f ;
		
		float[] fishRate;
		int i = 0 ;
		
		fishRate = new float[ listFish.Count ];
		
		for( i = 0 ; i < listFish.Count ; i ++ )
		{
			fishRate[i] = (float)listFish[i].probability ;
			all += (float)listFish[i].probability ;
		}
		
		
		float extraUpProbability = 0 ;
		
		if( bWaterDepthActivate )
		{
			extraUpProbability += FishProbabiltyInfo.shared.waterDepth_KeyFish_NibbleUp ;
		}
		
		if( StageInvenItem.shared != null )
		{
			extraUpProbability += StageInvenItem.shared.GetTableEquipFeatureMerge().KeyFish ;
		}
		
		if( extraUpProbability > 0 )
		{
			
			float notKeyFishAmount = 0.0f ;
			int keyFishCount = 0 ;
			for( i = 0 ; i < listFish.Count ; i ++ )
			{
				
				// Every fish ID in the list needs an element in the fish table, since its bKeyFish
				// flag is read directly.
				if( BF2Table.shared.GetElement_FISH( listFish[i].fishID ).bKeyFish == true )
				{
					keyFishCount++ ;
				}
				else
				{
					notKeyFishAmount += fishRate[i] ;					
				}
			}
			
			if( keyFishCount > 0 )
			{
				// The boost is split evenly among key fish, and non-key fish lose it in proportion
				// to their share, so the total stays equal to 'all'. For example, key A=10 and
				// non-key B=30 with extra 8 become A=18 and B=30-8=22, still 40.
				float plus = (extraUpProbability / keyFishCount) ;
				for( i = 0 ; i < listFish.Count ; i ++ )
				{
					
					if( BF2Table.shared.GetElement_FISH( listFish[i].fishID ).bKeyFish == true )
					{
						fishRate[i] += plus ;
					}
					else
					{						
						fishRate[i] -= fishRate[ i ] / notKeyFishAmount * extraUpProbability ;
					}
				}
			}
		}
		
		
		
		// Bands are walked in list order, so rand=17 picks A in the example above. If no band
		// catches rand (an empty list, all-zero rates, or rand equal to 'all'), fishID stays 0.
		float rand = UnityEngine.Random.Range( 0.0f, all ) ;
		uint fishID = 0 ;
		for( i = 0 ; i < listFish.Count ; i ++ )
		{
			if( 0.0f <= rand && rand < fishRate[i] )
			{
				fishID = listFish[i].fishID ;
				break ;
			}
			rand -= fishRate[i] ;
		}
		
		
		if( fishID == 0 )
		{
			BF2Stage_Cell arCell = ( BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData ).GetCell();
			// cellTotalFish uses this same method. The identity check stops it from falling back
			// to itself, so at most one fallback happens and it may still return 0.
			if( arCell.cellTotalFish != this )
			{
				fishID = arCell.cellTotalFish.GetBiteFishRandom( bWaterDepthActivate );
			}
		}
		
		return fishID ;
	}
	
	public BF2CellFish	GetFish(int index)
	{
		if( index < 0 || index >= listFish.Count )
			return null ;
		
		return listFish[index] ;
	}
	
	public void	removeAllFish()
	{
		listFish.Clear();	
	}
	
	/// <summary>
	/// Record layout: bool castable, byte depth level, bool fish group, int32 fish count, then that
	/// many fish records. The list is cleared first so a reload does not append duplicates.
	/// </summary>
	public void	Load( BinaryReader br )
	{
		bCastingEnable = br.ReadBoolean();
		deepLevel = br.ReadByte();
		
		bFishGroup = br.ReadBoolean();
		
		int fish_Count = br.ReadInt32 ();
		listFish.Clear ();
		for( int i = 0 ; i < fish_Count ; i ++ )
		{
			listFish.Add (new BF2CellFish());			
			listFish [i].Load (br);
		}
	}
	
	public Vector2 CellCenterPosition()
	{
		return CellCenterPosition(cellPosX, cellPosY);	
	}
	
	/// <summary>
	/// Returns Vector2.zero outside columns 0..RIGHT-1 and rows 0..TOP-1, which are wider bounds
	/// than GetCellInfo uses. Cell (5,3) gives x=165 and y=105, then 640-105=535. Cell (5,12) gives
	/// y=300+2×15+7.5=337.5, then 302.5.
	/// </summary>
	public static Vector2 CellCenterPosition(int cellPosX, int cellPosY)
	{
		if(cellPosX < 0 || cellPosY < 0 || cellPosX >= CELL_COUNT.RIGHT || cellPosY >= CELL_COUNT.TOP) return Vector2.zero;
		
		Vector2 cell;
		
		cell.x = cellPosX * CELL_SIZE.WIDTH + CELL_SIZE.WIDTH / 2;
		if(cellPosY < CELL_COUNT.FARLINE)
			cell.y = cellPosY * CELL_SIZE.HEIGHT + CELL_SIZE.HEIGHT / 2;
		else
			cell.y = CELL_SIZE.NEAR_CELLS_HEIGHT + (cellPosY - CELL_COUNT.FARLINE) * CELL_SIZE.HEIGHT2 + CELL_SIZE.HEIGHT2 / 2;
		
		cell.y = 640 - cell.y;	// Unity 의 y 축이 아래에서 위로 늘어남
		return cell;
	}
	
	/// <summary>
	/// Direction -1 scans toward higher rows and +1 toward lower rows. It returns false at the
	/// first castable cell, and true if an out-of-grid (null) cell comes first or the direction is
	/// not exactly ±1. The null check ends the scan at row TOP, well before HEIGHT.
	/// </summary>
	public bool	GetbDisableYDirection(float fDirection)
	{
		BF2Stage_Cell arCell = ( BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData ).GetCell();
		
		if( fDirection == -1.0f )
		{
			for( int yPos = cellPosY + 1 ; yPos < CELL_COUNT.HEIGHT ; yPos ++ )
			{
				if( arCell.GetCellInfo(cellPosX, yPos) == null )
					return true ;
				
				if( arCell.GetCellInfo(cellPosX, yPos).bCastingEnable == true )
					return false ;
			}
		}
		else if( fDirection == 1.0f )
		{
			for( int yPos = cellPosY - 1 ; yPos >= 0 ; yPos -- )
			{
				if( arCell.GetCellInfo(cellPosX, yPos) == null )
					return true ;
				
				if( arCell.GetCellInfo(cellPosX, yPos).bCastingEnable == true )
					return false ;
			}
		}
	
		return true ;
	}
	/// <summary>
	/// Direction -1 scans left and +1 scans right. It returns false at the first castable cell in
	/// the row, and true at the first out-of-grid cell or for any other direction value.
	/// </summary>
	public bool	GetbDisableXDirection(float fDirection)
	{
		BF2Stage_Cell arCell = ( BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData ).GetCell();
		
		if( fDirection == -1.0f )
		{
			for( int xPos = cellPosX - 1 ; xPos >= 0 ; xPos -- )
			{
				if( arCell.GetCellInfo(xPos, cellPosY) == null )
					return true ;
				
				if( arCell.GetCellInfo(xPos, cellPosY).bCastingEnable == true )
					return false ;
			}
		}
		else if( fDirection == 1.0f )
		{
			for( int xPos = cellPosX + 1 ; xPos < CELL_COUNT.WIDTH ; xPos ++ )
			{
				if( arCell.GetCellInfo(xPos, cellPosY) == null )
					return true ;
				
				if( arCell.GetCellInfo(xPos, cellPosY).bCastingEnable == true )
					return false ;
			}
		}
	
		return true ;
	}
	
};



public class	BF2Stage_Cell
{
	// layer 은 원래 배열로 되어 있음.
	// layer[x][y] ( 열 수 + m_nWidth * 행 수 ) 값의 배열
	// 값의 형태로 수심이 아래에서 위로 갈수록 높아짐 (-0.0f, -3.0f, -5.0f 같은 값 )
	public int		 		castingEnableCount ;	
	/// <summary>
	/// Flat array indexed x + y×CELL_COUNT.WIDTH. Its length comes from the file.
	/// </summary>
	public BF2Stage_Cell_Info[]	cellInfo ;		
	public int				activeLevel ;
	/// <summary>
	/// Running total of groups already activated, which lets DoActivateFishGroup treat its argument
	/// as a target total.
	/// </summary>
	private int				activatedFishGroupCount;
	public List<BF2Stage_Cell_Info>	listFishGroup_Activate = new List<BF2Stage_Cell_Info>();
	/// <summary>
	/// Fish-group cells not yet activated. Activation moves them to listFishGroup_Activate.
	/// </summary>
	public List<BF2Stage_Cell_Info>	listCellInfo_FishGroup = new List<BF2Stage_Cell_Info>();
	public int[] 			nibble = new int[2];
	/// <summary>
	/// Per-ID sum of fish probabilities over all cells, rebuilt in Load and used as the fallback
	/// table in GetBiteFishRandom. Its sizeLevel values stay 0.
	/// </summary>
	public BF2Stage_Cell_Info	cellTotalFish = new BF2Stage_Cell_Info() ;
	/// <summary>
	/// Returns null outside columns LEFT..RIGHT-1 and rows BOTTOM..TOP-1. Cell (5,3) maps to index
	/// 5+3×32=101.
	/// </summary>
	public BF2Stage_Cell_Info		GetCellInfo(int xCellPos, int yCellPos)
	{
		if( xCellPos < CELL_COUNT.LEFT || CELL_COUNT.RIGHT <= xCellPos || yCellPos < CELL_COUNT.BOTTOM || CELL_COUNT.TOP <= yCellPos ) return null;
		
		return cellInfo[ xCellPos + yCellPos * CELL_COUNT.WIDTH ] ;
	}
	
	/// <summary>
	/// vPos is in top-down layout pixels, before the flip that CellCenterPosition applies. (165,
	/// 337.5) gives column 5 and, since it is past 300, row 10+(37.5/15 → 2) = 12.
	/// </summary>
	public BF2Stage_Cell_Info		GetCellInfoFromScreenPos(Vector2 vPos)
	{
		if(!CELL_SIZE.VALID_CELL_ENTIRE_RECT.Contains(vPos))
			return null;
		
		int xCellPos = (int)(vPos.x/CELL_SIZE.WIDTH);
		int yCellPos = 0;
		if(vPos.y < CELL_SIZE.NEAR_CELLS_HEIGHT)
			yCellPos =  (int)(vPos.y/CELL_SIZE.HEIGHT);
		else
			yCellPos = CELL_COUNT.FARLINE + (int)((vPos.y-CELL_SIZE.NEAR_CELLS_HEIGHT)/CELL_SIZE.HEIGHT2);
		
		return GetCellInfo(xCellPos, yCellPos);
	}
	
	public int PosToIndex(int posX, int posY) {
	    return ((posY) * CELL_COUNT.WIDTH + posX);
	}
	public void IndexToPos(int index, ref int posX, ref int posY)
	{
		posX = index % CELL_COUNT.WIDTH;
		posY = index / CELL_COUNT.WIDTH;
	}
	
	/// <summary>
	/// A fixed 32×20 = 640, used as the bound by GetByIndex.
	/// </summary>
	public int GetTotalCnt()
	{
		return (CELL_COUNT.WIDTH * 20) ;
	}
	
	public BF2Stage_Cell_Info	GetByIndex(int index)
	{
		if( index < 0 || index >= GetTotalCnt() ) return null ;
		
		return cellInfo[ index ];
	}	
	
	/// <summary>
	/// Accepts columns 0..27 and rows 0..19 without the LEFT/BOTTOM limits of GetCellInfo. For
	/// example, (27,19) gives index 19×32+27 = 635.
	/// </summary>
	public BF2Stage_Cell_Info	GetByPos(int posX, int posY)
	{
		if( posX < 0 || posX >= 28 )return null ;
		if( posY < 0 || posY >= 20 )return null;
		
		return GetByIndex(PosToIndex(posX,posY)) ;
	}

	// 캐스팅정보, 수심, 어종 바이너리 로딩
	public void	Load( BinaryReader br )
	{	
		nibble[0] = br.ReadInt32();
		nibble[1] = br.ReadInt32();
		activeLevel = br.ReadByte ();
		
		int total_Count = br.ReadInt32 ();
		cellInfo = new BF2Stage_Cell_Info[total_Count];
		listCellInfo_FishGroup = new List<BF2Stage_Cell_Info>();
		castingEnableCount = 0;
		for( int i = 0 ; i < total_Count ; i ++ )
		{
			cellInfo[ i ] = new BF2Stage_Cell_Info() ;
			cellInfo[ i ].cellPosX = i % CELL_COUNT.WIDTH ;
			cellInfo[ i ].cellPosY = i / CELL_COUNT.WIDTH ;
			cellInfo[ i ].Load( br ) ;
			if(cellInfo[i].bFishGroup) {
				listCellInfo_FishGroup.Add(cellInfo[i]);
			}
			
			foreach(BF2CellFish f in cellInfo[i].listFish) {
				BF2CellFish totalFish = null;
				
				foreach(BF2CellFish t in cellTotalFish.listFish)
					if(t.fishID == f.fishID)
						totalFish = t;
				
				if(totalFish == null) {
					totalFish = new BF2CellFish();
					totalFish.fishID = f.fishID;
					cellTotalFish.listFish.Add(totalFish);
				}
				
				totalFish.probability += f.probability;
			}
			
			if(cellInfo[i].bCastingEnable)
				castingEnableCount++; 
		}
		
		if(StageManager.shared != null && !StageManager.shared.tableStage.isMinigameMap())
			DoActivateFishGroup(9999);
	}
	
	/// <summary>
	/// The argument is a target total. With 2 activated and a target of 5, three more are picked,
	/// capped at the number remaining. Picks are random without replacement, each gets an
	/// activation count of 3, and a visible fish-group effect is refreshed.
	/// </summary>
	public void DoActivateFishGroup(int needActivateFishGroupCount)
	{
		needActivateFishGroupCount -= activatedFishGroupCount;
		if(needActivateFishGroupCount <= 0) return;
		
		if(needActivateFishGroupCount >= listCellInfo_FishGroup.Count)
			needActivateFishGroupCount = listCellInfo_FishGroup.Count;
		
		activatedFishGroupCount += needActivateFishGroupCount;
		
		while(needActivateFishGroupCount > 0) {
			int rand = UnityEngine.Random.Range(0, listCellInfo_FishGroup.Count);
			--needActivateFishGroupCount;
			
			listFishGroup_Activate.Add(listCellInfo_FishGroup[rand]);
			listCellInfo_FishGroup[rand].activateFishGroupCount = 3;
			listCellInfo_FishGroup.RemoveAt(rand);
		}
		
		if(EffectFishGroup.shared != null && EffectFishGroup.shared.bShowFishGroup) {
			EffectFishGroup.shared.ShowFishGroup();
		}
	}
}


public class	BF2Stage_CellDebug : MonoBehaviour
{
	
	void	Start()
	{
		
	}
	
	void	Update()
	{		
	}
}

/// <summary>
/// Grid game data for a map. Load reads the base fields first and then the cell grid, matching the
/// file order.
/// </summary>
public class	BF2Stage_GameData : BF2Stage_GameDataBase
{
	// 캐스팅, 수심, 어종
	BF2Stage_Cell				cell = new BF2Stage_Cell() ;
	
	public BF2Stage_Cell	GetCell()
	{
		return cell ;
	}
	
	public override int		GetMaxLayer()
	{
		return 10 ;
	}
	
	public override int		GetBF2Type()
	{
		return 1 ;
	}
	
	public override void	Load( BinaryReader br )
	{
		base.Load(br) ;
		cell.Load( br ) ;
	}
}


/////////////////////////////////////////////////////////////////////////////////////////////
//  게임 용도 데이터를 가질 클래스의 베이스 ( 낚시 둥둥이기 때문에 낚시 용도의 구조라고 보면 됨 )
/////////////////////////////////////////////////////////////////////////////////////////////
public class	BF2Stage_GameDataBase
{
	/// <summary>
	/// Base defaults create nothing, build no layers, and report type 0 and zero layers.
	/// BF2Stage_GameData overrides the type, layer count and Load.
	/// </summary>
	public	virtual BF2Stage_GameDataBase	Create()
	{
		return null ;
	}
	
	public	virtual void	BuildLayer( BF2Stage_Map map )
	{
	
	}
	
	public	virtual int		GetBF2Type()
	{
		return 0;
	}
	
	
	public	virtual int		GetMaxLayer()
	{
		return 0 ;
	}
	

	public virtual void	Load( BinaryReader br )
	{
	}
}

public class BF2Stage_Info
{
	public string strName;
	public string strExplain;
	public string strExplainDeveloper;
	public uint uiTheme;
	public uint uiStageNo;

	/// <summary>
	/// Reads three strings and then two uint32 values. The order must match the stage file header
	/// that follows the version int.
	/// </summary>
	public void Load(SEBinaryReader br) {
		strName = br.ReadBinaryString();
		strExplain = br.ReadBinaryString();
		strExplainDeveloper = br.ReadBinaryString();
		uiTheme = br.ReadUInt32();
		uiStageNo = br.ReadUInt32();
	}

	public string GetStrName()
	{
		return strName;
	}

	public string GetStrExplain()
	{
		return strExplain;
	}
	public string GetExplainDev()
	{
		return strExplainDeveloper;
	}

	public uint GetTheme()
	{
		return uiTheme;
	}

	public uint GetStage()
	{
		return uiStageNo;
	}
}
