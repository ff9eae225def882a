using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Calls UpdateScript, LateUpdateScript and FixedUpdateScript of the registered behaviours from
	/// its own Update, LateUpdate and FixedUpdate. The lists are static, so a registration made
	/// before the manager exists is kept; a behaviour registers at most once per list, whatever the
	/// number of Add calls, and destroyed behaviours are dropped.
	/// </summary>
	public class BritetoBehaviourManager : MonoBehaviour
	{
		private static readonly List<BritetoBehaviour> updateBehaviours = new List<BritetoBehaviour>();
		private static readonly List<BritetoBehaviour> lateUpdateBehaviours = new List<BritetoBehaviour>();
		private static readonly List<BritetoBehaviour> fixedUpdateBehaviours = new List<BritetoBehaviour>();

		#region Registration
		public static void AddUpdate(BritetoBehaviour behaviour) { Add(updateBehaviours, behaviour); }
		public static void RemoveUpdate(BritetoBehaviour behaviour) { updateBehaviours.Remove(behaviour); }
		public static void AddLateUpdate(BritetoBehaviour behaviour) { Add(lateUpdateBehaviours, behaviour); }
		public static void RemoveLateUpdate(BritetoBehaviour behaviour) { lateUpdateBehaviours.Remove(behaviour); }
		public static void AddFixedUpdate(BritetoBehaviour behaviour) { Add(fixedUpdateBehaviours, behaviour); }
		public static void RemoveFixedUpdate(BritetoBehaviour behaviour) { fixedUpdateBehaviours.Remove(behaviour); }

		private static void Add(List<BritetoBehaviour> behaviours, BritetoBehaviour behaviour)
		{
			if (!behaviours.Contains(behaviour))
			{
				behaviours.Add(behaviour);
			}
		}
		#endregion

		#region Unity callbacks
		private void Update()
		{
			Run(updateBehaviours, behaviour => behaviour.UpdateScript());
		}

		private void LateUpdate()
		{
			Run(lateUpdateBehaviours, behaviour => behaviour.LateUpdateScript());
		}

		private void FixedUpdate()
		{
			Run(fixedUpdateBehaviours, behaviour => behaviour.FixedUpdateScript());
		}
		#endregion

		/// <summary>
		/// Calls each behaviour registered at the start of the call that is still registered when
		/// its turn comes, so behaviours may add or remove themselves or others from their calls.
		/// </summary>
		private static void Run(List<BritetoBehaviour> behaviours, Action<BritetoBehaviour> call)
		{
			behaviours.RemoveAll(behaviour => behaviour == null);
			foreach (BritetoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour != null && behaviours.Contains(behaviour))
				{
					call(behaviour);
				}
			}
		}
	}
}
