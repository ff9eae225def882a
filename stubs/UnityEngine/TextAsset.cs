// Stand-in of the Unity runtime: UnityEngine.TextAsset, a file under Resources loaded as text or bytes.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		internal TextAsset(byte[] data) { this.data = data; }

		public byte[] bytes => data;
		/// <summary>The bytes as UTF-8, without a byte order mark.</summary>
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
	}
}
