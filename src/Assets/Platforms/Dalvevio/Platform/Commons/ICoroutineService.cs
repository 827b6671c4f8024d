/*
 * Starts Unity coroutines and returns the Coroutine handle for each.
 */
using System.Collections;
using UnityEngine;
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public interface ICoroutineService {
		Coroutine StartCoroutine(IEnumerator routine);
	}
}
