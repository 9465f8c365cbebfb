/*
 * Draws wall openings as Vectrosity lines. The opening line follows the wall, straight with two
 * points or as an arc on curved walls, and a second line marks the enabled architraves. Door
 * drawing reuses the two line builders. Generate rebuilds every entry in structure.openings with
 * structure.camera. UpdateOpeningReference destroys old lines, builds and textures new ones, and
 * parents them under the reference, and then Redraw sets widths from the reference thickness times
 * the camera scale factor.
 */
using System.Collections.Generic;
using UnityEngine;

using Vectrosity;

namespace Walkthrough2D
{
    public class CreateEmptyOpeningRepresentation : IGenerateWalkthrough2D
    {
        /// <summary>
        /// Loaded in the static initializer and shared by every opening line.
        /// </summary>
        private static Texture2D EMPTYOPENING_TEXTURE = Resources.Load("Minimap/Opening") as Texture2D;
        private static float TEXTURE_SCALE = 1;
        private W2DStructure _structure;
        private Camera _cam;

        public void Generate(W2DStructure structure)
        {
            _structure = structure;
            _cam = structure.camera.unityCamera;

            VectorLine.SetCamera3D(_cam);

            var refs = structure.openings;
            int numOfRefs = refs.Count;
            for (int i = 0; i < numOfRefs; i++)
            {
                var emptyOpeningRef = refs[i];
                // Named after the update, because UpdateOpeningReference names every line
                // "Opening_"; the fourth opening becomes "Opening_3".
                UpdateOpeningReference(refs[i], _cam);

                if (emptyOpeningRef.line != null)
                    emptyOpeningRef.line.name = "Opening_" + i;
            }
        }

        /// <summary>
        /// Returns null for bay openings. Curved walls get a list sized for 36 arc points and
        /// straight walls a two-point list, and AssignLinePoints fills either one.
        /// </summary>
        public static VectorLine CreateOpeningLine(Opening opening, float yOffset = 0.05f, Camera cam = null)
        {
            if (opening.isBay)
                return null;

            float width = opening.wall.thickness * CameraController.self.w2dScaleFactor;

            VectorLine line;

            if (opening.wall.IsCurved())
            {
                line = new VectorLine("ArcLine_", new List<Vector3>(36), width);
            }
            else
            {
                line = new VectorLine("Opening_", new List<Vector3>(2), width); 
            }

            // assign line points
            AssignLinePoints(line, opening, yOffset);

            line.color = MainSystem.userPrefs.defaultWallLineColour;
            return line;
        }

        /// <summary>
        /// Returns null when both architraves are disabled. Otherwise it builds four points: the
        /// opening's ends at 0 and 3, with 1 and 2 extended outward past each end by the architrave
        /// height. The width is wall thickness times scale times the depth of the first enabled
        /// side. For ends (0,0,0) and (1,0,0) at height 0.1, point 1 is (-0.1,0,0) and point 2 is
        /// (1.1,0,0).
        /// </summary>
        public static VectorLine CreateArchitraveLine(Opening opening, float yOffset = 0.05f, Camera cam = null)
        {
            bool leftArchitraveEnabled = opening.arch[0].isEnabled;
            bool rightArchitraveEnabled = opening.arch[1].isEnabled;

            if (!leftArchitraveEnabled && !rightArchitraveEnabled)
                return null;

            // we only support the left and right architraves for now
            float width = opening.wall.thickness * CameraController.self.w2dScaleFactor;

            // get the end points
            Vector3[] points = new Vector3[4];
            opening.GetWorldEndPoints(out points[0], out points[3]);
            Vector3 direction = points[0] - points[3];

            // get the architrave line point offsets
            float depth = opening.arch[leftArchitraveEnabled ? 0 : 1].GetDepth();
            // Default height when the opening returns no architraves.
            float height = 1;

            Skirting[] architraves = opening.GetAllArchitraves().ToArray();
            if (architraves.Length > 0)
            {
                height = architraves[0].GetHeight();
            }

            // build the points; a disabled side's segment has no length, so it draws nothing
            points[1] = direction.normalized * (leftArchitraveEnabled ? height : 0) + points[0];

            direction = points[3] - points[0];
            points[2] = direction.normalized * (rightArchitraveEnabled ? height : 0) + points[3];

            // build the line
            VectorLine line = new VectorLine("ArchitraveLine_", new List<Vector3>(points), width * depth);
            line.color = MainSystem.userPrefs.defaultWallLineColour;
            return line;
        }

        /// <summary>
        /// On curved walls it makes an arc around the wall's centre. The radius is the horizontal
        /// distance from the centre to the start, and the angles of the two ends are swapped on
        /// counter-clockwise walls. On straight walls it sets two points at y = 0, so yOffset
        /// applies only to arcs.
        /// </summary>
        private static void AssignLinePoints(VectorLine line, Opening opening, float yOffset)
        {
            Wall wall = opening.wall;

            Vector3 start, end = Vector3.zero;
            opening.GetWorldEndPoints(out start, out end);

            if (wall.IsCurved())
            {
                Vector3 dir1 = start - wall.arcCentre;
                Vector3 dir2 = end - wall.arcCentre;

                float dir1Angle = PointToAngle(dir1);
                float dir2Angle = PointToAngle(dir2);

                if (!wall.IsCurvedClockwise())
                {
                    dir1Angle = PointToAngle(dir2);
                    dir2Angle = PointToAngle(dir1);
                }

                Vector3 center = new Vector3(wall.arcCentre.x, yOffset, wall.arcCentre.z);

                dir1.y = 0;
                float distance = dir1.magnitude;

                // Fill joins are set only for the arc, whose many short segments meet at angles.
                line.joins = Joins.Fill;
                line.MakeArc(center, Vector3.up, distance, distance, dir1Angle,
                    dir2Angle);
            }
            else
            {
                var points = new List<Vector3>();
                points.Add(new Vector3(start.x, 0, start.z));
                points.Add(new Vector3(end.x, 0, end.z));
                line.points3 = points;
            }
        }

        /// <summary>
        /// Atan2(x, z) measures from +Z toward +X, so (1,0,0) gives π/2 and (0,0,1) gives 0 before
        /// Utils.RadToDeg is applied.
        /// </summary>
        static float PointToAngle(Vector3 pt)
        {
            return Utils.RadToDeg(Mathf.Atan2(pt.x, pt.z));
        }

        /// <summary>
        /// The opening width is thickness times scale, and the architrave width is 1.3 times that.
        /// Thickness 0.2 at scale 10 gives 2 and 2.6.
        /// </summary>
        static void Redraw(EmptyOpeningReference openingReference, Camera cam = null)
        {
            var opening = openingReference.line;
            var architrave = openingReference.architraveLine;
            var refTransform = W2DUtils.GetTransform(openingReference);

            if (cam != null && VectorLine.Camera3D != cam)
            {
                VectorLine.SetCamera3D(cam);
            }

            if (opening != null)
            {
                opening.SetWidth(openingReference.thickness * CameraController.self.w2dScaleFactor);
                opening.Draw3D();
                W2DUtils.SetParentAndFollow(opening.rectTransform, refTransform);
            }

            if (architrave != null)
            {
                architrave.SetWidth(openingReference.thickness * CameraController.self.w2dScaleFactor * 1.3f);
                architrave.Draw3D();
                W2DUtils.SetParentAndFollow(architrave.rectTransform, refTransform);
            }
        }

        public static void UpdateOpeningReference(EmptyOpeningReference emptyOpeningReference, Camera cam)
        {
            // clear old lines
            emptyOpeningReference.DestroyLines();
            // Old lines and children are removed first, so repeated updates do not stack
            // duplicates.
            Utils.DestroyChildren(W2DUtils.GetGameObject(emptyOpeningReference), null);

            // create opening
            var refTransform = W2DUtils.GetTransform(emptyOpeningReference);
            var opening = CreateOpeningLine(emptyOpeningReference.opening, 0.05f, cam);
            if (opening != null)
            {
                opening.name = "Opening_";               

                // texture
                opening.texture = EMPTYOPENING_TEXTURE;
                opening.textureScale = TEXTURE_SCALE;
                opening.color = MainSystem.userPrefs.defaultWallLineColour;

                emptyOpeningReference.line = opening;
                opening.rectTransform.SetParent(refTransform);               
            }

            var architrave = CreateArchitraveLine(emptyOpeningReference.opening);
            if (architrave != null)
            {
                architrave.name = "Architraves";

                emptyOpeningReference.architraveLine = architrave;
                architrave.rectTransform.SetParent(refTransform);
            }

            Redraw(emptyOpeningReference, cam);
        }

        /// <summary>
        /// Appends a new reference without drawing it, so UpdateOpeningReference or the next
        /// Generate must run to draw it.
        /// </summary>
        public static EmptyOpeningReference AddEmptyOpeningRefrenece(Opening opening, W2DStructure structure)
        {
            EmptyOpeningReference emptyOpeningReference = EmptyOpeningReference.Create(opening, structure);
            structure.openings.Add(emptyOpeningReference);

            return emptyOpeningReference;
        }
    }
}
