using UnityEngine;

namespace Walkthrough2D.Sketch
{
	/// <summary>
	/// Shows other storeys' walls as faded ghosts and keeps them in step with added, removed and
	/// updated storeys.
	/// </summary>
	public class HandleGhostStoreys : IGenerateWalkthrough2D, IUpdateWalkthrough2D, ICleanWalkthrough2D
	{
		private SketchStructure sketch;
		private GhostStorey ghostTarget;

		void IUpdateWalkthrough2D.Update(W2DStructure structure)
		{
			// The sketch is cached after the first successful cast; other structures do nothing.
			if (sketch == null && !structure.TryCast<SketchStructure>(structure, out sketch))
				return;

			ghostTarget = sketch.ghostStorey;
			// Destroyed walls come out of the ghost set before additions and removals are applied.
			RemoveGhostedElements();
			HandleAddedElements();
			HandleRemovedElements(ghostTarget);

			foreach (WallReference item in ghostTarget.updatedWalls)
			{
				WallReference.UpdateWallReference(item);
			}
			// Pending changes are cleared each frame so they are applied only once.
			ghostTarget.ClearState();
		}

		private void RemoveGhostedElements()
		{
			// Skips the loop when nothing was destroyed this frame.
			if (SceneTrackers.destroyed.Count < 1)
				return;
			foreach (var destroyed in SceneTrackers.destroyed)
			{
				if (destroyed.IsGhosted && destroyed.IsWall)
				{
					ghostTarget.RemoveWall(destroyed.wall);
				}
			}
		}

		void ICleanWalkthrough2D.Clean(W2DStructure structure)
		{
			SketchStructure sketchStructure = null;
			if (structure.TryCast<SketchStructure>(structure, out sketchStructure))
			{
				if (ghostTarget != null)
				{
					// Clean only acts if Update ran and set the target.
					ghostTarget.RemoveCurrentStorey();
					HandleRemovedElements(sketchStructure.ghostStorey);
					ghostTarget.Clean();
				}
			}
			else
			{
				Utils.LogError("Unable to Cleanup the Ghost Storey Due to wrong supported mode");
			}
		}

		private void HandleAddedElements()
		{
			foreach (var storeyRef in ghostTarget.storeys.addedItems)
			{
				GenerateWallReferences(storeyRef);

			}
			foreach (var wallRef in ghostTarget.walls.addedItems)
			{
				AddWallView(wallRef);
			}
		}

		/// <summary>
		/// Storey removals only queue wall removals; each removed wall is unmarked as ghosted and
		/// destroyed.
		/// </summary>
		private static void HandleRemovedElements(GhostStorey ghostStorey)
		{
			foreach (var storeyRef in ghostStorey.storeys.removedItems)
			{
				//Only Removing from Reference
				//Deletion will be in Update
				RemoveWallReferences(storeyRef, ghostStorey);

			}
			foreach (var wallRef in ghostStorey.walls.removedItems)
			{
				wallRef.element.SetIsGhosted(false);
				wallRef.Destroy();
			}
		}

		private void AddWallView(WallReference wallReference)
		{
			WallReference.CreateFullWallViews(wallReference, sketch.wallGhostsHolder.transform);
			// Ghost walls use the shared ghost material and are marked so later updates treat them
			// as ghosts.
			wallReference.wall2D.visible.meshRenderer.sharedMaterial = WallReference.sharedGhostMaterial;
			wallReference.element.SetIsGhosted(true);
		}

		/// <summary>
		/// This Function is for Rebinding of wallReferences
		/// </summary>
		/// <param name="storeyRef"> Newly added or updated Storey Reference</param>
		private void GenerateWallReferences(StoreyReference storeyRef)
		{
			Wall firstWall = storeyRef.storey.firstWall;
			// Walls of a storey form a linked list starting at firstWall.
			for (Wall it = firstWall; it != null; it = it.nextWall)
			{
				ghostTarget.AddWall(it);
			}
		}

		/// <summary>
		/// This Function is for destrying of wall element of WallReferences and To be removed from Current Storey refernce
		/// </summary>
		/// <param name="storeyRef"> Removed or updated Storey Reference which will be detroyed if removed or regenerated when updated</param>
		private static void RemoveWallReferences(StoreyReference storeyRef, GhostStorey ghostStorey)
		{
			for (var it = storeyRef.storey.firstWall; it != null; it = it.nextWall)
			{
				ghostStorey.RemoveWall(it);
			}
		}

		void IGenerateWalkthrough2D.Generate(W2DStructure structure)
		{
		}
	}
}
