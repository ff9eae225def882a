using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// A fixed list of object references set in the inspector, read back by slot. A customisation
	/// item button holds [0] its label Text, [1] its background Transform, [2] its coin Image and
	/// [3] its locked Text.
	/// </summary>
	public class ObjectData : MonoBehaviour
	{
		public Object[] data;
	}
}
