/*
 * Publishes this component through a static field on SelectNote when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetMonoBehaviour : MonoBehaviour
{
    private void Start()
    {
        Walkthrough2D.Sketch.SelectNote.mono = this;
    }
}
