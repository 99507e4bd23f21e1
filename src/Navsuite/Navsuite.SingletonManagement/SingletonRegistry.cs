using System;
using System.Collections.Generic;

namespace Torrimex.Navsuite.SingletonManagement
{
	public enum InstantiationState
	{
		Instantiating,
		Instantiated
	}

	/// <summary>
	/// Keeps the instantiation state of each singleton type.
	/// </summary>
	public static class SingletonRegistry
	{
		private static Dictionary<Type, InstantiationState> _States = new Dictionary<Type, InstantiationState>();

		public static void SetInstantiationState(Type prType, InstantiationState prState)
		{
			// The indexer overwrites, so only the latest state is kept for each type.
			_States[prType] = prState;
		}
	}
}
