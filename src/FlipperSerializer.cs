using System.IO;
using System.Xml.Serialization;

namespace Briteto
{
	/// <summary>
	/// Reads objects written with XmlSerializer.
	/// </summary>
	public static class FlipperSerializer
	{
		/// <summary>
		/// The T that the XML in data describes.
		/// </summary>
		public static T DeserializePolymorphism<T>(byte[] data)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
			}
		}
	}
}
