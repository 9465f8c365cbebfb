/*
 * Applies a pending layer selection to the preview. Each update first rescales the area table
 * whenever a scale is set. If a layer name is waiting, it clears the old area highlights and then
 * either shows the table and coloured highlights for the areas that layer matches, or hides the
 * table and restores room highlights. Setting selectedLayer back to null consumes the selection,
 * so each choice is handled once.
 */
using UnityEngine;
using System.Collections.Generic;
using Walkthrough2D.AreaModule;

namespace Walkthrough2D.Preview
{
    public class UpdateFromLayerSelect : IUpdateWalkthrough2D
    {
        private PreviewStructure preview;

        public UpdateFromLayerSelect(PreviewStructure structure)
        {
            preview = structure;
        }

        public void Update(W2DStructure structure)
        {
            if (preview == null)
            {
                return;
            }

            PreviewAreaTable areaTable = preview.areaTable;
            AspectRatioHandler aspectRatioHandler = MainSystem.shared.aspectRationHandler;
            // A scale counts as set only when the handler exists and newScale has a value.
            bool isScaleSet = aspectRatioHandler != null && aspectRatioHandler.newScale.HasValue;
            if (areaTable != null && isScaleSet)
            {
                areaTable.UpdateScale(aspectRatioHandler.scale);
            }

            string name = preview.selectedLayer;
            if (name == null) return;

            // Always be able to access these
            var areasToShow = preview.areasInStoreys.GetAreasToShow(name);
            // A match is decided by comparison with AreasInStoreys.EMPTY, not by counting the
            // areas.
            bool hasSelectionMatch = areasToShow != AreasInStoreys.EMPTY;

            // Now we can clear these
            RemoveHighlights();

            if (hasSelectionMatch)
            {
                // Should we create a new one?
                if (areaTable == null)
                {
                    areaTable = preview.areaTable = PreviewAreaTable.Create(preview.uiContainer);
                }

                // Sacrifice a little methodical aesthetics for
                // some performance, don't remove this unless
                // stress tested across all preview structures
                if (aspectRatioHandler)
                {
                    areaTable.UpdateScale(aspectRatioHandler.scale);
                }

                areaTable.gameObject.SetActive(true);
                areaTable.UpdateViewedData(name, areasToShow);

                ShowAreaHighlights(areasToShow);

                OnShowAreaColor(true);
            }
            else
            {
                RemoveUI();

                OnShowAreaColor(false);
            }

            // done
            preview.selectedLayer = null;
        }

        /// <summary>
        /// Area colouring and room highlighting are mutually exclusive: turning area colour on
        /// hides room highlights on every storey, and turning it off shows them again.
        /// </summary>
        private void OnShowAreaColor(bool state)
        {
            RoomLabelSetting roomLabelSetting = preview.roomlabelSetting;
            if (roomLabelSetting)
            {
                roomLabelSetting.OnShowAreaColour(state);
            }

            bool newState = !state;
            var storeyStructures = preview.storeyStructures;
            foreach (var stStruct in storeyStructures)
            {
                stStruct.layers.SetHighlightVisibilityOfRoom(newState);
            }
        }

        /// <summary>
        /// Meshes whose dependency gives no storey are skipped. Every other storey is looked up
        /// with the map's indexer, and its highlight goes into that storey's highlighted-areas
        /// layer using the source area's material.
        /// </summary>
        private void ShowAreaHighlights(IEnumerable<FilteredArea> shownAreas)
        {
            foreach (var filtered in shownAreas)
            {
                AreaGroup source = filtered.sourceArea;
                foreach (var mesh in filtered.allMeshes)
                {
                    Storey storey = mesh.areaDependency.GetStorey();
                    if (storey == null)
                    {
                        continue;
                    }

                    W2DStructure structure = preview.storeyStructureMap[storey];
                    AreaHighlight highlight = new AreaHighlight(mesh, structure.layers.highlightedAreas);
                    Material material = source.GetMaterial();
                    mesh.SetMaterial(material);
                    highlight.Show();
                    // Aligns the highlight with its parent in x and z and puts it on the preview's
                    // layer so the preview camera draws it.
                    highlight.view.transform.AlignWithParentXZ();
                    highlight.view.layer = preview.assignedLayer;
                }
            }
        }

        private void RemoveUI()
        {
            if (null == preview.areaTable)
            {
                return;
            }

            preview.areaTable.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears the highlighted-areas layer of every storey before new highlights are built.
        /// </summary>
        private void RemoveHighlights()
        {
            var storeyStructures = preview.storeyStructures;
            foreach (var stStruct in storeyStructures)
            {
                stStruct.layers.highlightedAreas.Clear();
            }
        }
    }
}
