/*
 * Shows low-ceiling areas of interior rooms as mesh views. DrawLowHeadHeight.Generate adds every
 * room's ArchRoom to structure.addedRooms, builds views for the list, then clears it, while Update
 * builds views for whatever the list holds and does not clear it. Each view is a LowHeadHeightView
 * wrapped in a ProceduralView on a new entity, with checkers for changes to the floor object and
 * for room invalidity. The view's object is parented into the low-head-height layer, and the
 * ProceduralView is appended to structure.proceduralViews.
 */
namespace Walkthrough2D
{
    using AreaModule;
    using UnityEngine;
    
    // Low Head Height view uses an updated view system which recreate only when
    // the target file is changed
    sealed class LowHeadHeightView : ViewCreator, ViewDestroyer, ViewRefresher
    {
        /// <summary>
        /// Non-null once Create has run, and Create returns early in that case.
        /// </summary>
        public GameObject createdView { get; private set; }
        
        LowHeadHeightAreaMesh areaMesh;
        Material viewMaterial;
        Mesh viewMesh;
        MeshFilter filter;
        
        public LowHeadHeightView(LowHeadHeightAreaMesh areaMesh, Material material)
        {
            this.viewMaterial = material;
            this.areaMesh = areaMesh;
        }
        
        public void Create()
        {
            // Makes Create idempotent, so a second call does not add more components.
            if (createdView != null) return;
            
            // Rooms without a linked room are named "LowHeadHeight-Null".
            string roomName = areaMesh.room != null ? areaMesh.room.roomName : "Null";
            createdView = new GameObject("LowHeadHeight-" + roomName);
            filter = createdView.AddComponent<MeshFilter>();

            MeshRenderer renderer = createdView.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = viewMaterial;

            // Refresh uses filter, so Create must run before any Refresh.
            Refresh();
        }

        public void Destroy()
        {
            if (createdView != null) Object.Destroy(createdView);
            if (viewMesh != null) Object.Destroy(viewMesh);
        }

        public void Refresh()
        {
            // The old mesh is destroyed before a new one is made, so refreshes do not accumulate
            // meshes.
            if (viewMesh != null) Object.Destroy(viewMesh);
            
            viewMesh = areaMesh.CreateMesh();
            filter.sharedMesh = viewMesh;
        }
    }
    
    public sealed class DrawLowHeadHeight : IUpdateWalkthrough2D, IGenerateWalkthrough2D
    {
        /// <summary>
        /// Builds the view, attaches it and both checkers to a ProceduralView on a new entity, and
        /// creates the view last, so the caller can read its created object straight away.
        /// </summary>
        ProceduralView CreateView(StateChecker isSourceModified, StateChecker isSourceDestroyed, Material appliedMaterial, LowHeadHeightAreaMesh areaMesh)
        {
            var entity = BaseEntity.Create();
            ProceduralView procedural = ProceduralView.AddOrGetProceduralView(entity);

            LowHeadHeightView view = new LowHeadHeightView(areaMesh, appliedMaterial);
            procedural.SetupBuilderFields(view);
            procedural.SetNeedsModifyChecker(isSourceModified);
            procedural.SetIsDestroyedCondition(isSourceDestroyed);
            
            view.Create();
            
            return procedural;
        }
        
        public void Generate(W2DStructure structure)
        {
            // Create refrence to added rooms for update function
            foreach (RoomReference target in structure.rooms)
            {
                // Appends to addedRooms, so any rooms already in the list are also processed
                // below.
                structure.addedRooms.Add(target.archRoom);
            }
            
            CreateLowHeadHeightRooms(structure.addedRooms, structure);
            
            // Clear after finaly finished generating
            structure.addedRooms.Clear();
        }

        void CreateLowHeadHeightRooms(System.Collections.Generic.IEnumerable<ArchRoom> newRooms, W2DStructure structure)
        {
            foreach (ArchRoom target in newRooms)
            {
                // Skips null rooms, non-interior rooms and rooms whose floor is hidden.
                if (target == null || target.isInterior == false || target.IsFloorHidden()) continue;
            
                // Rooms whose ceiling area dependency is not a LowHeadHeightAreaMesh are logged
                // and skipped.
                LowHeadHeightAreaMesh areaMesh = target.ceilingAreamesh.areaDependency as LowHeadHeightAreaMesh;
            
                if (areaMesh == null)
                {
                    Debug.LogWarning("Creating a Room Without LowHeadHeight behavior");
                    continue;
                }
                
                GameObject source = target.floorObj;

                ProceduralView view = CreateView(
                    new IsSourceModified(source, structure.modified3Ds),
                    new IsRoomViewInvalid(target),
                    HighlightFinalize.lowCeilingMaterial,
                    areaMesh
                );

                var holder = view.creator.createdView;
                
                structure.layers.ParentToLowHeadHeight(holder.transform);
                
                structure.proceduralViews.Add(view);
            }
        }
        
        public void Update(W2DStructure structure)
        {
            // Add created
            CreateLowHeadHeightRooms(structure.addedRooms, structure);
        }
    }
}
