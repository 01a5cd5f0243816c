// A hit box of a sprite: four corners (pixels, around the sprite's centre) and the id a hit test returns.
namespace SPRITE_DATA
{
	public class CollisionBoxInfo
	{
		public OrientedRect orc = new OrientedRect();
		public int colType;

		public void Load(SEBinaryReader br)
		{
			orc.Load(br);
			colType = br.ReadInt32();
		}
	}
}
