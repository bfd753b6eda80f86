/*
 * Runs the coroutine built by the given factory on the GamesManager's loader object.
 */
using System.Collections;
using UnityEngine;
using System;

namespace SolsaVo
{
	public class FenlevelGameCoroutine
	{

		public FenlevelGameCoroutine()
		{
		}

		public static void Execute(Func<IEnumerator> func)
		{
			GamesManager.Instance.ManagerLoader.StartCoroutine(func());
		}
	}
}
