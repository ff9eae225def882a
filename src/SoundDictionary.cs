/*
 * Names a serializable dictionary type that maps string keys to integers.
 */
using System;
using System.Xml.Serialization;

namespace Briteto
{
	[Serializable]
	public class SoundDictionary : SerializableDictionary<string, int>
	{
	}
}
