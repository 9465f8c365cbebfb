using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The floor that a placed object covers, made again from where the object stands now.
    /// </summary>
    public class FootprintAreaMesh : AreaDependency
    {
        readonly GameObject target;

        public FootprintAreaMesh(AreaMesh mesh, GameObject target) : base(mesh)
        {
            this.target = target;
        }

        public override Storey GetStorey()
        {
            return target.GetComponentInParent<Storey>();
        }

        public override void Rebuild()
        {
            if (target != null)
                mesh.SetOutline(Footprint.Of(target));
        }
    }
}
