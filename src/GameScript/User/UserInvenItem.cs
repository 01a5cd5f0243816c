/// <summary>
/// Holds one inventory slot: an item ID with its count, the tab and slot it occupies, and how many
/// uses are pending for the server. UseCount decrements the count and adds to usedCountForSync.
/// Save and Load persist only the ID and count, while SaveSyncInfo and LoadSyncInfo handle the use
/// counter separately. Swapped exchanges two slot references but keeps tab and slot with each
/// position.
/// </summary>
public class UserInvenItem {

	public uint					id;
	protected int				count;

	public int					usedCountForSync;					// 가지고있는 아이템 수를 서버와 연동해주는 작업에 쓰임.

	public int					realTab;
	public int					realSlot;


	public UserInvenItem(uint id_, int count_) {
		this.id = id_;
		this.count = count_;
	}

	public uint GetID(){
		return id;
	}

	public BF2TableElementEquip GetTableEquip() {
		return BF2Table.shared.GetElement_EQUIP(id);
	}

	public BF2TableElement GetTable() {
		return BF2Table.shared.GetElement(id);
	}
	
	public int Count{
		get { return count; }
	}

	public void Set(uint id_, int count_, int tab_, int slot_) {
		id = id_; 
		count = count_;
		realTab = tab_;
		realSlot = slot_;
	}

	/// <summary>
	/// Returns false at zero count; with bUseItemImmediate, the last use also resets the ID to 0,
	/// emptying the slot.
	/// </summary>
	public bool UseCount( bool bUseItemImmediate )
	{
		if( count <= 0 )
			return false;
		
		--count; 
		++usedCountForSync;
		if (bUseItemImmediate && 0 == count) {
			Clear_ID_Count();
		}
		
		// 이미지 갱신
		if( GUIInventory_Tabs.shared != null )
			GUIInventory_Tabs.shared.RefreshInventoryItemImage( this, false );
		
		return true;
	}

	public void Clear_ID_Count() {
		this.id = 0;
		this.count = 0;
	}



	public static void Swapped(ref UserInvenItem src, ref UserInvenItem dest) {

		int tab, slot;
		UserInvenItem backup;

		// After the reference swap, the tab and slot values are exchanged as well, so each object
		// takes the tab and slot of the position it moved into.
		backup = dest;
		dest = src;
		src = backup;

		
		// realIndex 스왑.
		tab = dest.realTab;
		slot = dest.realSlot;
		dest.realTab = src.realTab;
		dest.realSlot = src.realSlot;
		src.realTab = tab;
		src.realSlot = slot;
	}


	// 로컬에 아이템 정보를 저장하고 로드한다.
	public void Save(System.IO.BinaryWriter binaryWriter) {
		binaryWriter.Write(id);
		binaryWriter.Write(count);
	}

	public void Load(SEBinaryReader binaryReader) {
		id = binaryReader.ReadUInt32();
		count = binaryReader.ReadInt32();
	}


	// 서버에 사용정보를 전송할 때 쓰인다.
	public void SaveSyncInfo(System.IO.BinaryWriter binaryWriter) {
		binaryWriter.Write(usedCountForSync);
	}

	public void InitSyncInfo(int tab, int slot) {
		usedCountForSync = 0;
	}

	public void LoadSyncInfo(SEBinaryReader binaryReader) {
		usedCountForSync = binaryReader.ReadInt32();
	}
}


