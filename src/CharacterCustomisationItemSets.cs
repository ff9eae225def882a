/*
 * Names a serializable dictionary type that maps string keys to customisation item sets.
 */
using System;
using System.Xml.Serialization;

namespace Briteto
{
	[Serializable]
	public class CharacterCustomisationItemSets : SerializableDictionary<string, CharacterCustomisationItemSet>
	{
	}
}
