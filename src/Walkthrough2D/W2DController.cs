using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Runs a 2D view of a storey: its generators in order when it is shown, its runners once a
    /// frame while it is shown, and the cleaners among them when it is hidden.
    /// </summary>
    public abstract class W2DController<T> : MonoBehaviour where T : W2DStructure, new()
    {
        public T structure;

        IGenerateWalkthrough2D[] generators;
        IUpdateWalkthrough2D[] runners;

        protected abstract IGenerateWalkthrough2D[] OnAdditionalGenerators();

        protected abstract IUpdateWalkthrough2D[] OnAdditionalRunners();

        protected virtual void InitializeStructure()
        {
            structure = new T();
            structure.controller = this;
        }

        protected void Awake()
        {
            InitializeStructure();
        }

        /// <summary>
        /// Shows the view of the target storey, or hides it. Showing a view already shown builds
        /// it again.
        /// </summary>
        public void Show(Transform target, bool show)
        {
            if (generators == null)
            {
                generators = OnAdditionalGenerators();
                runners = OnAdditionalRunners();
            }
            if (structure.isActive)
            {
                Clean();
            }
            if (!show)
                return;
            structure.target = target;
            structure.isActive = true;
            foreach (IGenerateWalkthrough2D generator in generators)
            {
                generator.Generate(structure);
            }
        }

        void Clean()
        {
            HashSet<ICleanWalkthrough2D> cleaners = new HashSet<ICleanWalkthrough2D>();
            foreach (object step in generators)
            {
                if (step is ICleanWalkthrough2D cleaner && cleaners.Add(cleaner))
                    cleaner.Clean(structure);
            }
            foreach (object step in runners)
            {
                if (step is ICleanWalkthrough2D cleaner && cleaners.Add(cleaner))
                    cleaner.Clean(structure);
            }
            structure.Clear();
        }

        public void StartCoroutineFromMono(System.Collections.IEnumerator routine)
        {
            StartCoroutine(routine);
        }

        /// <summary>
        /// The runners and the procedural views, then the frame's changes are forgotten.
        /// </summary>
        protected void Update()
        {
            if (structure == null || !structure.isActive)
                return;
            foreach (IUpdateWalkthrough2D runner in runners)
            {
                runner.Update(structure);
            }
            structure.proceduralViews.RemoveAll(view => !view.Evaluate());
            structure.addedRooms.Clear();
            structure.modified3Ds.Clear();
        }
    }
}
