// Stand-in for UnityMainThreadDispatcher (a script commonly dropped into Unity projects): runs queued coroutines on the main thread.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static readonly Queue<IEnumerator> queue = new Queue<IEnumerator>();
    static UnityMainThreadDispatcher instance;

    // The dispatcher, created (and kept across scenes) when missing.
    public static UnityMainThreadDispatcher Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("UnityMainThreadDispatcher");
            instance = go.AddComponent<UnityMainThreadDispatcher>();
            DontDestroyOnLoad(go);
        }
        return instance;
    }

    // Thread-safe; the coroutine starts in the dispatcher's next Update.
    public void Enqueue(IEnumerator action)
    {
        lock (queue) queue.Enqueue(action);
    }

    void Update()
    {
        IEnumerator[] ready;
        lock (queue)
        {
            ready = queue.ToArray();
            queue.Clear();
        }
        foreach (IEnumerator routine in ready) StartCoroutine(routine);
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}
