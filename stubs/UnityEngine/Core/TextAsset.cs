// Part of the stand-in for the Unity engine: TextAsset, a data file from the Resources folder.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data;

		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}
}
