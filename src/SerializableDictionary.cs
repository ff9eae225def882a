/*
 * Adds XmlSerializer support to a generic dictionary through IXmlSerializable: WriteXml emits one
 * item per entry, and ReadXml walks the items back, deserializing each key and value with a
 * serializer built for its type argument. ReadXml must consume exactly what WriteXml writes, plus
 * the wrapper element around it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Briteto
{
	/// <summary>
	/// A Dictionary that XmlSerializer can write and read, as a list of
	/// &lt;item&gt;&lt;key&gt;...&lt;/key&gt;&lt;value&gt;...&lt;/value&gt;&lt;/item&gt; elements, key and value each
	/// written by XmlSerializer (e.g. &lt;key&gt;&lt;string&gt;name&lt;/string&gt;&lt;/key&gt;).
	/// </summary>
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
			// This is read before ReadStartElement moves past the element: an empty wrapper has no
			// end tag, so ReadEndElement would fail without the early return.
			bool isEmpty = reader.IsEmptyElement;
			reader.ReadStartElement();
			if (isEmpty)
			{
				return;
			}
			while (XmlNodeType.EndElement != reader.MoveToContent())
			{
				reader.ReadStartElement("item");
				reader.ReadStartElement("key");
				TKey key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadStartElement("value");
				TValue value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadEndElement();
				// Dictionary.Add throws on a duplicate key, so a repeated key in the XML aborts
				// the read.
				Add(key, value);
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
			// The caller writes the wrapper element, so only the items are written here.
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				writer.WriteStartElement("item");
				writer.WriteStartElement("key");
				keySerializer.Serialize(writer, pair.Key);
				writer.WriteEndElement();
				writer.WriteStartElement("value");
				valueSerializer.Serialize(writer, pair.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}
}
