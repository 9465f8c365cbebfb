using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// A component of an entity of a 2D view.
    /// </summary>
    public class BaseComponent : MonoBehaviour
    {
        public BaseEntity entity;

        public Selectable GetSelectable()
        {
            return entity.GetSelectable();
        }
    }
}
