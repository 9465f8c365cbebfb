using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// The rotation ring of the sketch around an object: the program's ring, placed over the
    /// object, that the pointer picks to turn the object.
    /// </summary>
    public class Rotation2DWidget : Widget
    {
        public GameObject go;
        public RotationWidget rotation3DWidget;
        W2DStructure structure;

        public static Rotation2DWidget Create(SketchStructure sketcher, RotationWidget rotationWidget, GameObject target, Selectable targetSel)
        {
            Rotation2DWidget widget = BaseEntity.Create<Rotation2DWidget>("Rotation2DWidget");
            BaseEntity entity = widget.entity;
            widget.go = rotationWidget.gameObject;
            widget.rotation3DWidget = rotationWidget;
            widget.structure = sketcher;
            entity.core.SetCore(widget.go);
            Utils.GetBBox(target, out Vector3 min, out Vector3 max);
            widget.go.transform.position = (min + max) / 2f;
            float size = Mathf.Max(max.x - min.x, max.z - min.z);
            widget.go.transform.localScale = new Vector3(size, 0.01f, size);
            entity.AddSelectable(new SelectRotationWidget(sketcher, widget, targetSel));
            if (target.GetComponent<ObjectInfo>() != null)
                entity.AddSelectable(new MoveRotationWidget(widget, target));
            else
                entity.AddSelectable(new MoveRotationWidgetObject(widget, target));
            widget.GetSelectable().owner = targetSel;
            sketcher.selectables.Add(widget.GetSelectable());
            return widget;
        }

        public void Show()
        {
            go.SetActive(true);
        }

        /// <summary>
        /// Takes the ring away; the program's ring stays for the next object.
        /// </summary>
        public void Destroy()
        {
            go.SetActive(false);
            structure.selectables.Remove(GetSelectable());
            Object.Destroy(entity.gameObject);
        }
    }
}
