using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs what waits for the frame's meshes, once they are built at the end of the frame.
/// </summary>
public class PostRenderController : MonoBehaviour
{
    readonly List<Action> callbacks = new List<Action>();

    public void AddPostMeshCallbacks(Action callback)
    {
        callbacks.Add(callback);
        if (callbacks.Count == 1)
            StartCoroutine(RunAfterMeshes());
    }

    IEnumerator RunAfterMeshes()
    {
        yield return new WaitForEndOfFrame();
        Action[] due = callbacks.ToArray();
        callbacks.Clear();
        foreach (Action callback in due)
        {
            callback();
        }
    }
}
