namespace Walkthrough2D
{
    /// <summary>
    /// A view made from the building: its builder makes, remakes and takes it down; each frame it
    /// goes when its destroy condition holds, and is made again when its modify condition does.
    /// </summary>
    public class ProceduralView : BaseComponent
    {
        public ViewCreator creator;
        public ViewDestroyer destroyer;
        public ViewRefresher refresher;
        public StateChecker needsModifyUpdate;
        public StateChecker isDestroyed;

        public static ProceduralView AddOrGetProceduralView(BaseEntity entity)
        {
            return entity.GetComponent<ProceduralView>() ?? entity.AddComponent<ProceduralView>();
        }

        /// <summary>
        /// Takes whichever of the three roles the builder has.
        /// </summary>
        public void SetupBuilderFields(object builder)
        {
            creator = builder as ViewCreator;
            destroyer = builder as ViewDestroyer;
            refresher = builder as ViewRefresher;
        }

        public void SetNeedsModifyChecker(StateChecker checker)
        {
            needsModifyUpdate = checker;
        }

        public void SetIsDestroyedCondition(StateChecker checker)
        {
            isDestroyed = checker;
        }

        /// <summary>
        /// The frame's check; false once the view has gone.
        /// </summary>
        public bool Evaluate()
        {
            if (isDestroyed != null && isDestroyed.IsTrue())
            {
                if (destroyer != null)
                    destroyer.Destroy();
                Destroy(entity.gameObject);
                return false;
            }
            if (needsModifyUpdate != null && needsModifyUpdate.IsTrue() && refresher != null)
                refresher.Refresh();
            return true;
        }
    }
}
