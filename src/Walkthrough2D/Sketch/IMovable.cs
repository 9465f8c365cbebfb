using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// An object of the sketch that the pointer drags: OnInitialMove when the drag starts (after
    /// initialWorldClickPosition is set), Move each frame, OnStop when it ends.
    /// </summary>
    public interface IMovable
    {
        Vector3 center { get; set; }

        Vector3 initialWorldClickPosition { get; set; }

        bool multi { get; set; }

        void OnInitialMove(Vector3 offsetFromCenter, W2DStructure structure);

        void Move(Vector3 worldPosition, W2DStructure structure);

        void OnStop(Vector3 worldPosition, W2DStructure structure);
    }
}
