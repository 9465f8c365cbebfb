/*
 * Builds the 2D drawing of each window in structure.windows and names each root object by its
 * index. By default each rebuild is deferred to a post-mesh callback on the camera's post-render
 * controller; with delay false it runs at once. In area-module structures, windows whose opening
 * has a bay floor are skipped. UpdateWindowReference refreshes panel data, destroys the builder's
 * output and children, and recreates it.
 */
using UnityEngine;
using Walkthrough2D.AreaModule;

using Vectrosity;

namespace Walkthrough2D
{
    class CreateWindowRepresentations : IGenerateWalkthrough2D
    {
        private W2DStructure _structure;
        private bool _delay = true;
        
        public CreateWindowRepresentations(bool delay = true)
        {
            _delay = delay;
        }
        
        public void Generate(W2DStructure structure)
        {
            _structure = structure;
            VectorLine.SetCamera3D(structure.initialCam.unityCamera);
            var refs = _structure.windows;

            int refCount = refs.Count;
            bool isInAreaModule = structure is AreaModuleStructure;
            for (int i = 0; i < refCount; i++)
            {
                var windowRef = refs[i];
                W2DUtils.GetGameObject(windowRef).name = "WindowRef_" + i;
                
                // no representation will be generated if the owner opening is a bay floor, and in the area module
                if (windowRef.window.opening.HasBayFloor && isInAreaModule) continue;

                if (_delay)
                {
                    // The lambda captures windowRef, which is declared inside the loop, so each
                    // callback updates its own window.
                    CameraController.self.postRenderController.AddPostMeshCallbacks(() =>
                    {
                        UpdateWindowReference(windowRef);
                    });
                }
                else
                {
                    UpdateWindowReference(windowRef);
                }
            }
        }

        public static WindowReference AddWindowReference(Opening opening, W2DStructure structure)
        {
            if (opening == null || opening.window == null)
            {
                Debug.LogError("Either opening or window is null, cannot add reference");
                return null;
            }

            // Unlike the door adder, this passes the window holder and camera at creation, and it
            // appends to structure.windows without drawing.
            var windowRef = WindowReference.Create(opening.window, structure.windowHolder.transform, structure.camera.unityCamera);
            structure.windows.Add(windowRef);

            return windowRef;
        }

        public static void UpdateWindowReference(WindowReference windowReference)
        {
            // Returns when the reference's object is gone, which can happen before a deferred
            // callback runs.
            if (W2DUtils.GetGameObject(windowReference) == null) return;
            windowReference.window.UpdatesPanelData();
            windowReference.builder2D.Destroy();
            Utils.DestroyChildren(W2DUtils.GetGameObject(windowReference));
            windowReference.builder2D.Create();
        }
    }
}
