/*
 * Holds a static coroutine, RitaSpeech, that waits one frame and then ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace SolsaVo
{
	public class ARGenerics
	{
		public ARGenerics()
		{

		}

		public static IEnumerator RitaSpeech(float time, string text)
		{
			yield return null;
		}
	}
}
