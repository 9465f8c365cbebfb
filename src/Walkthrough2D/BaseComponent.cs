using System.Collections.Generic;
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

        /// <summary>
        /// A holder with the entities of the components under it.
        /// </summary>
        public static GameObject CreateHolder<T>(string name, List<T> components) where T : BaseComponent
        {
            GameObject holder = new GameObject(name);
            foreach (T component in components)
            {
                component.entity.transform.SetParent(holder.transform, false);
            }
            return holder;
        }
    }
}
