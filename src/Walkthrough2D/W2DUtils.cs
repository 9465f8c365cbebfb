using UnityEngine;

namespace Walkthrough2D
{
    public static class W2DUtils
    {
        public static GameObject GetGameObject(BaseComponent component)
        {
            return component.entity.core.gameObject;
        }

        public static Transform GetTransform(BaseComponent component)
        {
            return component.entity.core.transform;
        }

        public static Transform GetTransform(BaseEntity entity)
        {
            return entity.core.transform;
        }

        /// <summary>
        /// Puts the object at its parent's place across the floor, keeping its height.
        /// </summary>
        public static void AlignWithParentXZ(this Transform transform)
        {
            transform.localPosition = new Vector3(0f, transform.localPosition.y, 0f);
        }

        /// <summary>
        /// Parents the child where the parent is, at its scale.
        /// </summary>
        public static void SetParentAndFollow(Transform child, Transform parent)
        {
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
        }
    }
}
