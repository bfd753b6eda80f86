using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a coroutine on its owner and keeps the last value it yielded in result; yield return
/// coroutine waits until it ends.
/// </summary>
public class CoroutineWithData
{
    public Coroutine coroutine { get; private set; }
    public object result;
    private IEnumerator target;

    public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
    {
        this.target = target;
        this.coroutine = owner.StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        while (target.MoveNext())
        {
            result = target.Current;
            yield return result;
        }
    }
}
