/*
 * Draws measurement lines in 3D with Vectrosity and puts a screen-space text label over each one
 * showing its length in the current unit. Each line is kept as a LineData holding its endpoints,
 * derived center and length, the VectorLine and an optional label object. With updateOnly set, a
 * draw call first looks for an entry with the same LinePosition and moves that line instead of
 * adding a new one. Before drawing or updating, the Vectrosity 3D camera is set to the sketch
 * camera in sketch mode or to the dimension camera otherwise, and labels are projected through the
 * same camera. Labels are built by ShowDimensionLabels once lines exist and are repositioned by
 * UpdateDimensionLabels.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public class Dimension3D {
    /// <summary>
    /// LinePosition works as a lookup key: the update methods match the first entry with the same
    /// value, so a second line with that value is never updated.
    /// </summary>
    public enum LinePosition { Left, Right, Top, Bottom, Horizontal, Vertical, Distance1, Distance2 }
    public const string LINE_TEX_PATH = "Dimensions/DimensionMiddleLine_Glow";
    public const string FRONT_TEX_PATH = "Dimensions/DimensionStartLine_Glow";
    public const string BACK_TEX_PATH = "Dimensions/DimensionEndLine";
    public const string ARROW_LINE_TEX_PATH = "Dimensions/arrowMiddleLine2";
    public const string ARROW_FRONT_TEX_PATH = "Dimensions/arrowStart";
    public const string ARROW_BACK_TEX_PATH = "Dimensions/arrowStart";
    public GameObject go;

    public class LineData
    {
        public GameObject go;
        public TextMeshProUGUI text;
        public Vector3 startPt;
        public Vector3 endPt;
        public Vector3 centerPt;
        public VectorLine line;
        public LinePosition linePos;
        public float length;
        /// <summary>
        /// The converter singleton is read when each LineData is constructed.
        /// </summary>
        private UnitConversionController _unitConverter = UnitConversionController.Instance;
        private static Vector3 DEFAULT_LABEL_SCALE = Vector3.one;

        public LineData(Vector3 _startPt, Vector3 _endPt, LinePosition _linePos) {
            SetLinePoints(_startPt, _endPt);
            linePos = _linePos;
        }
        public void SetLinePoints(Vector3 _startPt, Vector3 _endPt) {
            startPt = _startPt;
            endPt = _endPt;
            // Example: start (0,0,0) and end (2,0,4) give center (1,0,2) and length √20 ≈ 4.47.
            centerPt = (startPt + endPt) / 2;
            length = (endPt - startPt).magnitude;
            // While no VectorLine is attached, as during construction, only the fields change;
            // afterwards the line's first two points are overwritten and the label refreshed.
            if (line != null) {
                line.points3[0] = startPt;
                line.points3[1] = endPt;
                UpdateDimensionLabel();
            }
        }
        public void SetLinePoints(Vector3 _startPt, Vector3 _endPt, List<Vector3> pts) {
            startPt = _startPt;
            endPt = _endPt;
            centerPt = (startPt + endPt) / 2;
            length = (endPt - startPt).magnitude;
            if (line != null) {
                // The whole point list is replaced, so the line can have many points while length
                // is still the straight distance from start to end.
                line.points3 = pts;
                UpdateDimensionLabel();
            }
        }
        public Vector3 GetCenterPtInScreenPt() {
            // Same camera choice as SetDimensionCamera3D, so the label lands over the line's
            // projected midpoint.
            Camera cam = MainSystem.shared.sketchMode ? MainSystem.sketch.structure.camera.unityCamera : CameraController.self.camDimension;
            return cam.WorldToScreenPoint(centerPt);
        }
        public void CreateDimensionLabel(string layerName = "Dimension") {
            CameraController ccInstance = CameraController.self;
            GameObject clone = GameObject.Instantiate(ccInstance.prefabDimensionLabel);
            clone.transform.SetParent(ccInstance.dimensionsPanel.transform);
            go = clone;
            go.layer = LayerMask.NameToLayer(layerName);
            go.tag = "Dimension";
            // Inactive children are included so a hidden text child can be found, and it is then
            // activated.
            List<Transform> transforms = go.GetComponentsInChildren<Transform>(true).ToList<Transform>();
            text = transforms.Find(x => x.name.Contains("TMPro")).GetComponentInChildren<TextMeshProUGUI>();
            text.gameObject.SetActive(true);
            Image img = go.GetComponentInChildren<Image>();
            // With raycastTarget off, the label image does not receive UI pointer raycasts.
            if (img != null)
                img.raycastTarget = false;
            UpdateDimensionLabel();
        }
        public void UpdateDimensionLabel() {
            // text stays null until CreateDimensionLabel runs, so before that only the line points
            // change.
            if (text != null) {
                go.transform.position = GetCenterPtInScreenPt();
                go.transform.localScale = DEFAULT_LABEL_SCALE * CameraController.self.w3dScaleFactor;
                // The label is the converted length formatted by ShowAsDecimal followed by the
                // current unit suffix.
                text.text = ScalarConversion.ShowAsDecimal(_unitConverter.GetConvertedValue(length)) + _unitConverter.GetCurrentUnit();
            }
        }
    }
    private Camera _camera;
    public bool updateOnly;
    private List<LineData> _lineMeasurements;
    public List<LineData> lineMeasurements { get { return _lineMeasurements; } }

    /// <summary>
    /// A passed camera copies the main camera's field of view and becomes the Vectrosity 3D camera
    /// at once; without one, the camera is chosen on the first draw.
    /// </summary>
    public Dimension3D(Camera cam = null, string layerName = "Dimension") {
        // The container only gets a name and layer here; lines are not parented to it.
        go = new GameObject("DimensionLines") {
            layer = LayerMask.NameToLayer(layerName)
        };
        _lineMeasurements = new List<LineData>();
        if (cam != null) {
            _camera = cam;
            _camera.fieldOfView = CameraController.self.mCamera.fieldOfView;
            VectorLine.SetCamera3D(_camera);
        }
        updateOnly = false;
    }
    /// <summary>
    /// With updateOnly, a matching line is moved and the call returns; when none matches, a new
    /// line is created. Null tex or endCaps leaves Vectrosity's defaults.
    /// </summary>
    public void DrawDimensionLine(LinePosition linePos, Vector3 startPt, Vector3 endPt, Texture tex, string endCaps, float thickness = 20.0f, string layerName = "Dimension") {
        if (updateOnly)
        {
            if (UpdateLineMeasurement(linePos, startPt, endPt, layerName))
            {
                return;
            }
        }
        SetDimensionCamera3D();
        LineData ld = new LineData(startPt, endPt, linePos);
        List<Vector3> points = new List<Vector3>() { ld.startPt, ld.endPt };
        // Width scales with w3dScaleFactor, e.g. thickness 20 × factor 1.5 gives 30.
        VectorLine line = new VectorLine("Line", points, thickness * CameraController.self.w3dScaleFactor);
        ld.line = line;
        if (endCaps != null)
            line.endCap = endCaps;
        if(tex != null)
            line.texture = tex;
        line.layer = LayerMask.NameToLayer(layerName);
        line.color = Color.white;
        line.Draw3D();
        OffsetLineYPosition(line);
        _lineMeasurements.Add(ld);
    }
    /// <summary>
    /// Polyline form: pts are the drawn points, while startPt and endPt only set the label position
    /// and measured length.
    /// </summary>
    public void DrawDimensionLine(LinePosition linePos, Vector3 startPt, Vector3 endPt, List<Vector3> pts, Texture tex, string endCaps, bool isWeld, float thickness = 20.0f, string layerName = "Dimension") {
        if (updateOnly) {
            // This update path does not reapply a layer, unlike the two-point form.
            if (UpdateLineMeasurement(linePos, startPt, endPt, pts)) {
                return;
            }
        }
        SetDimensionCamera3D();
        LineData ld = new LineData(startPt, endPt, linePos);
        // Starts without joins; isWeld sets welded joins.
        VectorLine line = new VectorLine("Line", pts, thickness * CameraController.self.w3dScaleFactor, LineType.Continuous, Joins.None);
        ld.line = line;
        if (endCaps != null)
            line.endCap = endCaps;
        if (tex != null)
            line.texture = tex;
        if (isWeld)
            line.joins = Joins.Weld;
        line.layer = LayerMask.NameToLayer(layerName);
        line.color = Color.white;
        line.Draw3D();
        OffsetLineYPosition(line);
        _lineMeasurements.Add(ld);
    }
    /// <summary>
    /// Reparents every stored line's rect transform under the given transform.
    /// </summary>
    public void SetLinesParent(Transform _transform) {
        foreach(LineData ld in _lineMeasurements) {
            ld.line.rectTransform.SetParent(_transform);
        }
    }
    private void SetDimensionCamera3D() {
        // Chosen again on each call so a change of sketch mode switches cameras; SetCamera3D runs
        // only when the camera actually differs.
        _camera = MainSystem.shared.sketchMode ? MainSystem.sketch.structure.camera.unityCamera : CameraController.self.camDimension;
        if (_camera != null && VectorLine.Camera3D != _camera)
            VectorLine.SetCamera3D(_camera);
    }

    public bool UpdateLineMeasurement(LinePosition linePos, Vector3 startPt, Vector3 endPt, string layerName = "Dimension") {
        SetDimensionCamera3D();
        // First match wins; false tells the draw methods to create a new line instead.
        foreach(LineData ld in _lineMeasurements) {
            if(ld != null && ld.line != null && ld.linePos == linePos) {
                ld.SetLinePoints(startPt, endPt);
                ld.line.Draw3D();
                // The layer is set again on each update, so a later call can move the line to a
                // different layer.
                ld.line.layer = LayerMask.NameToLayer(layerName);
                OffsetLineYPosition(ld.line);
                return true;
            }
        }
        return false;
    }
    public bool UpdateLineMeasurement(LinePosition linePos, Vector3 startPt, Vector3 endPt, List<Vector3> pts) {
        SetDimensionCamera3D();
        foreach (LineData ld in _lineMeasurements) {
            if (ld != null && ld.line != null && ld.linePos == linePos) {
                ld.SetLinePoints(startPt, endPt, pts);
                ld.line.Draw3D();
                OffsetLineYPosition(ld.line);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Redraws every line at its current points, for example after a camera change, without
    /// touching the labels.
    /// </summary>
    public void UpdateLineMeasurements() {
        SetDimensionCamera3D();
        foreach (LineData ld in _lineMeasurements) {
            if (ld != null && ld.line != null) {
                ld.line.Draw3D();
                OffsetLineYPosition(ld.line);
            }
        }
    }
    public void UpdateDimensionLabels() {
        if(_lineMeasurements != null) {
            foreach(LineData ld in _lineMeasurements) {
                if(ld != null && ld.go != null) {
                    ld.UpdateDimensionLabel();
                }
            }
        }
    }
    public void ShowDimensionLabels(string layerName = "Dimension") {
        CameraController.self.dimensionsPanel.SetActive(true);
        // Each call clones a fresh label from the prefab for every line.
        foreach(LineData ld in _lineMeasurements) {
            // Each call makes a new label clone, so the previous label's object goes first.
            if (ld.go != null)
                GameObject.Destroy(ld.go);
            ld.CreateDimensionLabel(layerName);
        }
    }

    public void DestroyDimensions() {
        var instance = CameraController.self;
        // Clears every child of the shared panel, not just this instance's labels, but keeps the
        // dimension edit view when one exists.
        foreach (var t in instance.dimensionsPanel.transform) {
            if (instance.dimensionEditHandler.dimensionEditView == null) {
                GameObject.Destroy(((Transform)t).gameObject);
            } else if ((Transform)t != instance.dimensionEditHandler.dimensionEditView.transform) {
                GameObject.Destroy(((Transform)t).gameObject);
            }
        }
        // Removes the container first, then the lines and their labels, then hides the edit
        // handler and the panel.
        GameObject.Destroy(go);
        DestroyDimensionLines();
        instance.dimensionEditHandler.Hide();
        CameraController.self.dimensionsPanel.SetActive(false);
    }
    public void DestroyDimensionLines() {
        if (_lineMeasurements != null) {
            foreach (LineData ms in _lineMeasurements) {
                // Passing by ref lets Vectrosity destroy the line and clear the stored reference.
                VectorLine.Destroy(ref ms.line);
                GameObject.Destroy(ms.go);
            }
            // The panel is hidden only when a measurement list exists.
            CameraController.self.dimensionsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// y is assigned rather than added, so repeated redraws keep the same 0.05 offset instead of
    /// accumulating it.
    /// </summary>
    private void OffsetLineYPosition(VectorLine line, float offset = 0.05f) {
        Vector2 pos = line.rectTransform.anchoredPosition;
        pos.y = offset;
        line.rectTransform.anchoredPosition = pos;
    }
}
