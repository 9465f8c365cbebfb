/*
 * Builds the 2D plan drawing of each door as Vectrosity lines parented under the door reference's
 * transform. Generate points VectorLine at the initial camera and rebuilds every entry in
 * structure.doors through UpdateDoorReference. UpdateDoorReference first clears old lines and
 * children, then creates the opening and architrave lines and the panel drawings, and adds extras
 * for each door type: a garage outline, swing arcs and jambs, a bifold texture, or a cavity line.
 * Redraw then sizes everything from wall thickness times the camera scale factor. The static
 * garage texture is loaded only in Generate, so garage outlines built before any Generate call get
 * no texture.
 */
using System.Collections.Generic;
using UnityEngine;

using Vectrosity;

namespace Walkthrough2D
{
    class CreateDoorRepresentations : IGenerateWalkthrough2D
    {
        /// <summary>
        /// Passed as the yOffset to the opening and architrave line builders.
        /// </summary>
        public const float DOOR_OFFSET = 0.05f;
        /// <summary>
        /// Used only as a width multiplier for the garage outline in RedrawGarageDoor.
        /// </summary>
        public const float HIGHLIGHT_OFFSET = 0.1f;
        /// <summary>
        /// Open angle in degrees for Single and Double doors while their panels are captured.
        /// </summary>
        public const float DOOR_ANGLE = 40;

        /// <summary>
        /// Holds the structure only while Generate runs, and is set back to null at its end.
        /// </summary>
        W2DStructure _structure;
        /// <summary>
        /// Static scratch list reused by every GenerateDoorPanelsRepresentation call; it is cleared
        /// at the start of each call and copied into an array, so no door reference keeps this
        /// list.
        /// </summary>
        static List<PanelDraw> createdPanels = new List<PanelDraw>();
        static Texture2D texture;

        public void Generate(W2DStructure structure)
        {
            _structure = structure;
            // The dash texture is loaded here and nowhere else, and
            // GenerateGarageDoorRepresentation applies it to the garage outline.
            texture = Resources.Load("Minimap/dash") as Texture2D;
            VectorLine.SetCamera3D(structure.initialCam.unityCamera);
            var refs = structure.doors;
            int numOfRefs = refs.Count;
            for (int i = 0; i < numOfRefs; i++)
            {
                DoorReference doorRef = refs[i];
                // Names each door root by its index, so the third door becomes "DoorRef_2".
                doorRef.entity.core.gameObject.name = "DoorRef_" + i;
                UpdateDoorReference(doorRef, structure.initialCam.unityCamera);
            }
            _structure = null;
        }

        public static DoorReference AddDoorReference(Opening opening, W2DStructure structure)
        {
            // Logs and returns null, so callers must check the result before using it.
            if (opening == null || opening.door == null)
            {
                Debug.LogError("Either opening or door is null, cannot add reference");
                return null;
            }

            // The new reference is appended to structure.doors but not drawn; it is drawn by
            // UpdateDoorReference or the next Generate.
            var doorRef = DoorReference.Create(opening.door, structure);
            structure.doors.Add(doorRef);

            return doorRef;
        }

        public static void UpdateDoorReference(DoorReference doorRef, Camera cam)
        {
            // Removing the old lines and child objects first lets this method run repeatedly on
            // one reference without stacking duplicate drawings.
            doorRef.DestroyLines();
            Utils.DestroyChildren(W2DUtils.GetGameObject(doorRef));
            
            Transform doorReferenceTransform = W2DUtils.GetTransform(doorRef);
            
            // create opening
            VectorLine openingRepresentation = CreateEmptyOpeningRepresentation.CreateOpeningLine(doorRef.door.opening, DOOR_OFFSET);
            // CreateOpeningLine returns null for bay openings, and then no opening line is added.
            if (openingRepresentation != null)
            {
                openingRepresentation.name = "DoorOpening";

                // if double bifold, save opening for redraw
                if (doorRef.door.type == Door.Type.BifoldCentral)
                    doorRef.openingView2D = openingRepresentation;
                
                // The line is registered even when it is not kept in openingView2D, so that the
                // reference's own line handling includes it.
                doorRef.AddLines(openingRepresentation);                

                openingRepresentation.rectTransform.SetParent(doorReferenceTransform);
            }

            // create architraves
            VectorLine architraveRepresentation = CreateEmptyOpeningRepresentation.CreateArchitraveLine(doorRef.door.opening, DOOR_OFFSET);
            if (architraveRepresentation != null)
            {
                architraveRepresentation.name = "Architraves";
                
                // Stored so that Redraw can resize the architrave from the wall thickness and
                // architrave depth.
                doorRef.architraveView2D = architraveRepresentation;

                doorRef.AddLines(architraveRepresentation);

                architraveRepresentation.rectTransform.SetParent(doorReferenceTransform);
            }

            // generate panels
            GameObject panelHolder = CreateDoorRepresentations.GenerateDoorPanelsRepresentation(doorRef);
            // Panels are built before the switch because the type-specific setup below reads
            // doorRef.panels.
            panelHolder.transform.SetParent(doorReferenceTransform);

            PanelDraw[] panelsDraw = doorRef.panels;
            // Types with no case here, such as Bifold, get only the opening, the architraves and
            // the panels.
            switch (doorRef.doorType)
            {   
                // create garage representation
                case Door.Type.Garage:
                    SetUpGarageDoor(doorRef);
                    break;
                
                // create swing representation
                case Door.Type.Single:
                case Door.Type.Double:

                    // draw swings
                    foreach (PanelDraw panelDraw in panelsDraw)
                    {
                        // Every panel gets a swing line with false; for doubles the last panel's
                        // line is then redone with true.
                        panelDraw.AddSwingLine(false);
                    }
                    
                    // handle doubles
                    if (doorRef.doorType == Door.Type.Double)
                    {
                        SetUpDoubleSwings(doorRef);
                    }

                    // handle jambs
                    doorRef.DrawDoorJams(doorReferenceTransform, cam);
                    break;

                // create central bifolds
                case Door.Type.BifoldCentral:
                    SetUpCentralBifolds(doorRef);
                    break;
                
                case Door.Type.SlideCavity:
                    SetUpSlideCavity(doorRef);
                    break;
            }

            // add line to door ref
            if (doorRef.line != null)
            {
                // Garage and cavity setups store their extra line in doorRef.line; it is added
                // here with the other lines of the reference.
                doorRef.AddLines(doorRef.line);
            }

            // Redraw runs after every line exists because it sets widths and parents for the
            // stored lines.
            Redraw(doorRef, cam);

            // set panel holder position
            panelHolder.transform.localPosition = new Vector3(0, 0.5f, 0);
        }

        /// <summary>
        /// Draws the pocket of a sliding cavity door as a two-point line that starts at the
        /// opening's first end and runs the opening's length in the opposite direction. Without a
        /// stored opening line, the width comes from wall thickness times the scale factor and the
        /// height from the wall plus 0.35. With a stored opening line, its width is used at height
        /// 0. The width is then scaled by 0.8, and the line is stored in doorRef.line.
        /// </summary>
        public static VectorLine GenerateCavity(DoorReference doorRef)
        {
            Vector3 pt1;
            Vector3 pt2;
            doorRef.opening.GetWorldEndPoints(out pt1, out pt2);

            List<Vector3> points = new List<Vector3>();
            float width;
            float yPos;

            if (doorRef.openingView2D == null)
            {
                width = doorRef.opening.wall.thickness * CameraController.self.w2dScaleFactor;
                yPos = doorRef.opening.wall.transform.position.y + 0.35f;
            }
            else 
            {
                width = doorRef.openingView2D.lineWidth;
                yPos = 0;
            }

            Vector3 dir = pt2 - pt1;
            float length = dir.magnitude;
            dir.Normalize();
            // Mirrors pt2 about pt1: with pt1 = (0,0,0) and pt2 = (1,0,0), pt2 becomes (-1,0,0).
            pt2 = -dir * length + pt1;

            points.Add(new Vector3(pt1.x, yPos, pt1.z));
            points.Add(new Vector3(pt2.x, yPos, pt2.z));

            // 80% of the opening width, which is the same factor RedrawCavity uses.
            var line = new VectorLine("CavityLine", points, width * 0.8f);
            line.color = Color.white;
            line.Draw3D();

            // set parent
            line.rectTransform.SetParent(doorRef.entity.core.transform);

            doorRef.line = line;

            return line;
        }

        /// <summary>
        /// Draws a closed square outline whose side equals the opening length. It runs pt1, pt2,
        /// third, forth, and back to pt1, on the side picked by swingLeft and hingeAtStart.
        /// </summary>
        public static VectorLine GenerateGarageDoorRepresentation(Door door, float lineWidth = 1.3f)
        {
            // garage
            Vector3 pt1, pt2;

            List<Vector3> points = new List<Vector3>();
            door.opening.GetWorldEndPoints(out pt1, out pt2);

            Vector3 direction = pt2 - pt1;
            float len = direction.magnitude;
            direction.Normalize();

            // Rotates the direction a quarter turn in the XZ plane, so (1,0,0) gives (0,0,1), or
            // (0,0,-1) when swingLeft differs from hingeAtStart.
            Vector3 swingDir = new Vector3(-direction.z, 0, direction.x);

            if (door.swingLeft != door.hingeAtStart)
                swingDir = new Vector3(direction.z, 0, -direction.x);

            // For a 2-unit opening from (0,0,0) to (2,0,0) with swingDir (0,0,1), third is (2,0,2)
            // and forth is (0,0,2).
            Vector3 third = swingDir * len + pt2;
            Vector3 forth = swingDir * len + pt1;

            points.Add(pt1);
            points.Add(pt2);
            points.Add(third);
            points.Add(forth);
            // Repeating pt1 closes the continuous loop.
            points.Add(pt1);

            VectorLine rep = new VectorLine("Garage", points, lineWidth, LineType.Continuous);

            rep.texture = texture;
            rep.textureScale = 3;
            rep.color = MainSystem.userPrefs.defaultWallLineColour;

            return rep;
        }

        /// <summary>
        /// Opens the door to a type-dependent angle, wraps every Panel under the door in a
        /// PanelDraw under a new "DoorPanels" holder, and then closes the door to angle 0. The
        /// drawings therefore show the panels as they sit when open. The holder and panel array are
        /// stored on the reference, and the holder is returned for the caller to parent.
        /// </summary>
        public static GameObject GenerateDoorPanelsRepresentation(DoorReference doorRef)
        {
            CameraController camera = CameraController.self;
            GameObject holder = new GameObject("DoorPanels");

            doorRef.wall.CreateDoors();

            Door door = doorRef.door;
            Door.Type doorType = doorRef.door.type;

            float openAngle;
            // Single and Double open to 40, Bifold and BifoldCentral to 75, and any other type
            // passes its openSlideRatio as the value.
            if (doorType == Door.Type.Double || doorType == Door.Type.Single)
                openAngle = DOOR_ANGLE;
            else if (doorType == Door.Type.Bifold || doorType == Door.Type.BifoldCentral)
                openAngle = 75;
            else
                openAngle = door.openSlideRatio;

            door.SetAngleCB(openAngle, true);

            Panel[] allPanels = doorRef.door.gameObject.GetComponentsInChildren<Panel>();
            createdPanels.Clear();

            for(int i = 0; i < allPanels.Length; i++)
            {
                var panelDraw = PanelDraw.Create(allPanels[i]);
                panelDraw.holder.transform.SetParent(holder.transform);

                createdPanels.Add(panelDraw);
            }

            // Copying to an array keeps the reference independent of the static list, which the
            // next call clears.
            doorRef.panels = createdPanels.ToArray();

            // Returns the door to closed after the panels are captured.
            doorRef.door.SetAngleCB(0, true);
            doorRef.panelHolder = holder;

            return holder;
        }

        /// <summary>
        /// Requires at least one panel: with none, lastIndex is -1 and the indexer throws.
        /// </summary>
        private static void SetUpDoubleSwings(DoorReference doorRef)
        {
            int lastIndex = doorRef.panels.Length - 1;

            // redraw last panel's swing
            doorRef.panels[lastIndex].AddSwingLine(true);
        }

        /// <summary>
        /// Retextures the central bifold's opening line with the "Minimap/Opening" texture at scale
        /// 1. It does nothing when no opening line was stored, as with bay openings.
        /// </summary>
        private static void SetUpCentralBifolds(DoorReference doorRef)
        {
            if (doorRef.openingView2D == null)
                return;

            Texture2D texture = Resources.Load("Minimap/Opening") as Texture2D;
            doorRef.openingView2D.texture = texture;
            doorRef.openingView2D.textureScale = 1;
        }

        /// <summary>
        /// GenerateCavity already parents the line to the entity core and stores it. This moves it
        /// under the entity's 2D transform and resets its scale to one.
        /// </summary>
        private static void SetUpSlideCavity(DoorReference doorRef)
        {
            var line = GenerateCavity(doorRef);
            line.rectTransform.SetParent(W2DUtils.GetTransform(doorRef.entity));
            line.rectTransform.localScale = Vector3.one;

            doorRef.line = line;
        }

        /// <summary>
        /// Hides the panel drawings and replaces them with the garage outline. The door is recorded
        /// in the static CameraController.door field, and the outline is stored in doorRef.line.
        /// </summary>
        private static void SetUpGarageDoor(DoorReference doorRef)
        {
            // draw square
            foreach (PanelDraw panelDraw in doorRef.panels)
            {
                panelDraw.gameObject.SetActive(false);
            }

            VectorLine line = CreateDoorRepresentations.GenerateGarageDoorRepresentation(doorRef.door);
            line.rectTransform.SetParent(W2DUtils.GetTransform(doorRef.entity));
            line.rectTransform.localScale = Vector3.one;

            CameraController.door = doorRef.door;

            doorRef.line = line;
        }

        // redraw a door, after its panels are generated
        private static void Redraw(DoorReference doorRef, Camera cam)
        {
            // Switches VectorLine's 3D camera only when a different camera is given, then redraws
            // the type-specific parts. It resizes the opening and architrave lines and reorders
            // them as the first and second children of the reference transform. Jambs are redrawn
            // only if a jamb line exists.
            Door.Type doorType = doorRef.doorType;
            VectorLine openingLine = doorRef.openingView2D;
            VectorLine architraveLine = doorRef.architraveView2D;
            VectorLine jamsLine = doorRef.doorJams2D;

            if (cam != null && VectorLine.Camera3D != cam)
            {
                VectorLine.SetCamera3D(cam);
            }
        
            switch (doorType)
            {
                case Door.Type.Garage:
                    RedrawGarageDoor(doorRef);
                    break;
                case Door.Type.SlideCavity:
                    RedrawCavity(doorRef);
                    break;
                default:
                    RedrawDoorPanels(doorRef, cam);
                    break;
            }

            if (openingLine != null)
            {
                openingLine.SetWidth(doorRef.wall.thickness * CameraController.self.w2dScaleFactor);
                openingLine.Draw3D();
                
                // set parent
                openingLine.rectTransform.SetParent(W2DUtils.GetTransform(doorRef));
                openingLine.rectTransform.SetSiblingIndex(0);
                openingLine.rectTransform.localPosition = Vector3.zero;
            }

            if (architraveLine != null)
            {
                // Adds twice the depth of the first enabled architrave. For example, thickness
                // 0.2, scale 10 and depth 0.05 give 2 + 1 = 3.
                float outerAdditionWidth = doorRef.opening.arch[doorRef.opening.arch[0].isEnabled ? 0 : 1].GetDepth() * CameraController.self.w2dScaleFactor * 2;
                architraveLine.SetWidth(doorRef.wall.thickness * CameraController.self.w2dScaleFactor + outerAdditionWidth);
                architraveLine.Draw3D();

                architraveLine.rectTransform.SetParent(W2DUtils.GetTransform(doorRef));
                architraveLine.rectTransform.SetSiblingIndex(1);
                architraveLine.rectTransform.localPosition = Vector3.zero;
            }

            if (jamsLine != null)
            {
                doorRef.DrawDoorJams(W2DUtils.GetTransform(doorRef), cam);
            }
        }

        /// <summary>
        /// Re-parents each panel's holder under the door's panel holder, redraws its lines for the
        /// camera, and sets the holder to zero local position.
        /// </summary>
        private static void RedrawDoorPanels(DoorReference doorRef, Camera cam)
        {
            foreach (PanelDraw panelDraw in doorRef.panels)
            {
                var panelHolderT = panelDraw.holder.transform;
                panelHolderT.SetParent(doorRef.panelHolder.transform);

                panelDraw.RedrawLines(cam);
                panelDraw.holder.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Needs both the cavity line and the opening line, and uses 0.8 of the opening line width,
        /// as GenerateCavity does.
        /// </summary>
        private static void RedrawCavity(DoorReference doorRef)
        {
            if (doorRef.line != null && doorRef.openingView2D != null)
            {
                float cavityWidthScale = 0.8f;
                float width = doorRef.openingView2D.lineWidth * cavityWidthScale;

                Transform parent = doorRef.entity.core.transform;
                VectorLine line = doorRef.line;

                line.SetWidth(width);
                line.Draw3D();
                // set parent
                line.rectTransform.SetParent(parent);
                line.rectTransform.localPosition = Vector3.zero;
            }
        }

        private static void RedrawGarageDoor(DoorReference doorRef)
        {
            if (doorRef.line != null)
            {
                float minThickness = 1.3f;
                
                Transform parent = doorRef.entity.core.transform;

                // The 1.3 value is a floor on the thickness, not a cap. The
                // width therefore never drops below 1.3 × scale × 0.1.
                float actualThickness = Mathf.Max(minThickness, doorRef.door.doorThickness);
                
                VectorLine line = doorRef.line;

                // For example, a doorThickness of 0.04 at scale 10 gives max(1.3, 0.04) × 10 × 0.1
                // = 1.3.
                line.SetWidth(actualThickness * CameraController.self.w2dScaleFactor * HIGHLIGHT_OFFSET);
                line.Draw3D();

                // set parent
                line.rectTransform.SetParent(parent);
                line.rectTransform.localPosition = Vector3.zero;
            }
        }
    }
}
