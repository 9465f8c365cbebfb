using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    /// <summary>
    /// An object of a 2D view made of components. Its core is the object that shows it, its own
    /// object unless set to another; cached keeps the components most often looked for.
    /// </summary>
    public class BaseEntity : MonoBehaviour
    {
        public EntityCore core;
        public CachedComponents cached = new CachedComponents();

        public static BaseEntity Create()
        {
            BaseEntity entity = new GameObject("Entity").AddComponent<BaseEntity>();
            entity.core = new EntityCore(entity.gameObject);
            return entity;
        }

        /// <summary>
        /// A new entity of the name with the component.
        /// </summary>
        public static T Create<T>(string name) where T : BaseComponent
        {
            BaseEntity entity = Create();
            entity.name = name;
            return entity.AddComponent<T>();
        }

        public new T AddComponent<T>() where T : BaseComponent
        {
            T component = gameObject.AddComponent<T>();
            component.entity = this;
            return component;
        }

        /// <summary>
        /// A child entity that shows a mesh, with its filter, renderer and visible component.
        /// </summary>
        public CachedComponents CreateMeshView(string name)
        {
            BaseEntity view = Create();
            view.name = name;
            view.transform.SetParent(transform, false);
            view.gameObject.AddComponent<MeshFilter>();
            VisibleComponent visible = view.AddComponent<VisibleComponent>();
            visible.SetVisible(view.gameObject.AddComponent<MeshRenderer>());
            view.cached.visible = visible;
            return view.cached;
        }

        /// <summary>
        /// The entity's selectable, made on first use.
        /// </summary>
        public Selectable GetSelectable()
        {
            if (cached.selectable == null)
                cached.selectable = new Selectable(this);
            return cached.selectable;
        }

        public Selectable AddSelectable(ITouchable touchable, Selectable.Highlight highlight)
        {
            Selectable selectable = GetSelectable();
            selectable.touchable = touchable;
            selectable.highlight = highlight;
            return selectable;
        }

        public void AddSelectable(ISelect select)
        {
            GetSelectable().select = select;
        }

        public void AddSelectable(IMovable move)
        {
            GetSelectable().move = move;
        }

        /// <summary>
        /// The component, or null when the entity has none.
        /// </summary>
        public new T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// The object that shows an entity.
    /// </summary>
    public class EntityCore
    {
        public GameObject gameObject { get; private set; }

        public EntityCore(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public void SetCore(GameObject core)
        {
            gameObject = core;
        }
    }

    /// <summary>
    /// The components of an entity that are looked for most.
    /// </summary>
    public class CachedComponents
    {
        public VisibleComponent visible;
        public Selectable selectable;
        public NoteReferences noteReferences;
    }
}
