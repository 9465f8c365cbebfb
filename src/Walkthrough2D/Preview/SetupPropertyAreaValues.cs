/*
 * Builds the preview's area panel and fills it with the property's net internal, gross internal
 * and gross external areas, each summed storey by storey from Storey.lowest upward. Generate
 * instantiates the prefab only when no handler instance exists, moves the prefab's objects to the
 * Preview layer and attaches MonoPropertyAreaUIHandler as the shared instance. On every run it
 * also styles the aspect-ratio panel, writes the three totals and leaves the panel hidden.
 * SetupPreviewLayout reads the canvas and layout heights from that same instance. The handler
 * finds its value texts by name the first time they are used.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UIAnchor = Zios.ANCHORS;


namespace Walkthrough2D.Preview
{
    public class SetupPropertyAreaValues : IGenerateWalkthrough2D, ICleanWalkthrough2D
    {
        /// <summary>
        /// Resources path of the panel prefab; the second constructor replaces it.
        /// </summary>
        const string UI_PREFAB_PATH = "UI_v2/PropertyAreaCanvas";

        string _prefabPath = UI_PREFAB_PATH;

        public SetupPropertyAreaValues() { }

        public SetupPropertyAreaValues(string prefabPath)
        {
            _prefabPath = prefabPath;
        }


        public void Generate(W2DStructure structure)
        {
            var handler = MonoPropertyAreaUIHandler.instance;
            // The panel is built once; later runs reuse the existing handler and only refresh its
            // camera and values.
            if (MonoPropertyAreaUIHandler.instance == null)
            {
                GameObject projectAreaCanvas = UnityEngine.Object.Instantiate(Resources.Load(_prefabPath)) as GameObject;
                projectAreaCanvas.name = "PreviewCanvas";

                Transform[] allInChildren = projectAreaCanvas.GetComponentsInChildren<Transform>(true);
                for (int i = 0, numi = allInChildren.Length; i < numi; i++)
                {
                    // Every object in the prefab, inactive ones included, goes to the Preview
                    // layer, so only cameras that render that layer draw the panel.
                    allInChildren[i].gameObject.layer = LayerMask.NameToLayer("Preview");
                }

                handler = projectAreaCanvas.AddComponent<MonoPropertyAreaUIHandler>();

                handler.previewCanvas = projectAreaCanvas.GetComponent<Canvas>();
                // In ScreenSpaceCamera mode the canvas is drawn through the preview's own camera.
                handler.previewCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                handler.previewCanvas.worldCamera = structure.camera.unityCamera;

                //Initialize Scale Parameter
                UIHelper.previewCanvasScaler = projectAreaCanvas.GetComponent<CanvasScaler>();
                UIHelper.Init();

                // Called directly so the static instance is set at this point even if Unity has
                // not run Awake, for example on an inactive object.
                handler.Awake();

                UIHelper.ChangeAnchor(handler.transform as RectTransform, UIAnchor.ALLSTRETCH, new Vector2(0.5f, 0.5f));
                handler.transform.localScale = Vector3.one;
                // This is the height SetupPreviewLayout reserves below the plans for the area
                // labels when it fits the camera.
                handler.layoutHeight = 132.62f;
            }

            // Styles and fills the separate panel under the aspect-ratio handler on every run, not
            // only when the canvas is first built.
            ShowAspectAreaView();

            // Reassigned on every run so a canvas built earlier follows the current structure's
            // camera.
            handler.previewCanvas.worldCamera = structure.camera.unityCamera;
            // Each area setter also writes the formatted value into its text.
            handler.netInternalArea = GetNetInternalArea();
            handler.grossInternalArea = GetGrossInternalArea();
            handler.grossExternalArea = GetGrossExternalArea();
            handler.previewLayOutGroup.ForceUpdateRectTransforms();

            // Left hidden here; capture later shows it through Show.
            handler.Hide();
        }

        /// <summary>
        /// For each of the three area groups on the aspect-ratio panel, styles the value, shows or
        /// hides the group by user preference and styles the title. It then writes the totals and
        /// scales the layout group by the canvas scale factor. Each group needs a ValueText child
        /// with a Text component.
        /// </summary>
        public void ShowAspectAreaView()
        {
            Transform aspectRationHandler = CameraController.self.aspectRationHandler.transform;
            Transform netInternalAreaTransform = UIHelper.FindObject<Transform>(aspectRationHandler, "NetInternalArea");
            Transform grossInternalAreaTransform = UIHelper.FindObject<Transform>(aspectRationHandler, "GrossInternalArea");
            Transform grossExternalAreaTransform = UIHelper.FindObject<Transform>(aspectRationHandler, "GrossExternalArea");
            RectTransform layoutGroup = UIHelper.FindObject<RectTransform>(aspectRationHandler, "LayoutGroup");

            Text netInternalAreaText = netInternalAreaTransform.Find("ValueText").GetComponent<Text>();
            ApplyTextTheme.ApplyArialH2(netInternalAreaText);
            // The value text's parent is the group itself, so this preference scales every part of
            // the group.
            ShowOrHide(MainSystem.userPrefs.showNetInternalArea, netInternalAreaText.transform.parent.gameObject.transform);
            ChangeStyleOfTitleText(netInternalAreaTransform);

            Text grossInternalAreaText = grossInternalAreaTransform.Find("ValueText").GetComponent<Text>();
            ApplyTextTheme.ApplyArialH2(grossInternalAreaText);
            ShowOrHide(MainSystem.userPrefs.showGrossInternalArea, grossInternalAreaText.transform.parent.gameObject.transform);
            ChangeStyleOfTitleText(grossInternalAreaTransform);

            Text grossExternalAreaText = grossExternalAreaTransform.Find("ValueText").GetComponent<Text>();
            ApplyTextTheme.ApplyArialH2(grossExternalAreaText);
            ShowOrHide(MainSystem.userPrefs.showGrossExternalArea, grossExternalAreaText.transform.parent.gameObject.transform);
            ChangeStyleOfTitleText(grossExternalAreaTransform);



            netInternalAreaText.text = GetNetInternalArea().ShowAsUnitSq();
            grossInternalAreaText.text = GetGrossInternalArea().ShowAsUnitSq();
            grossExternalAreaText.text = GetGrossExternalArea().ShowAsUnitSq();

            layoutGroup.localScale = UnityEngine.Vector3.one * UIHelper.canvasScaleFactor;
        }

        /// <summary>
        /// Hides by scaling children to zero and shows by scaling them to one; the objects
        /// themselves stay active. The foreach casts each child, so every child must be a
        /// RectTransform.
        /// </summary>
        private void ShowOrHide(bool val, Transform objectsTransform)
        {
            if (val == false)
            {
                foreach (RectTransform child in objectsTransform)
                {
                    child.localScale = new Vector3(0, 0, 0);
                }
            }
            else
            {
                foreach (RectTransform child in objectsTransform)
                {
                    child.localScale = new Vector3(1, 1, 1);
                }
            }
        }

        /// <summary>
        /// Takes the uGUI path when TitleText has a Text component and the TextMeshPro path
        /// otherwise. ValueText is coloured through the same kind of component, so both children
        /// must use the same kind.
        /// </summary>
        public static void ChangeStyleOfTitleText(Transform target)
        {
            Text textUnit = target.Find("TitleText").GetComponent<Text>();
            TextMeshProUGUI textMeshProUnit = target.Find("TitleText").GetComponent<TextMeshProUGUI>();


            Text textValue = target.Find("ValueText").GetComponent<Text>();
            TextMeshProUGUI textMeshProValue = target.Find("ValueText").GetComponent<TextMeshProUGUI>();


            if (textUnit != null)
            {
                textUnit.fontStyle = FontStyle.Normal;
                ApplyTextTheme.ApplyArialH2(textUnit, true);
                textUnit.color = MainSystem.userPrefs.defaultWallLineColour;
                textValue.color = MainSystem.userPrefs.defaultWallLineColour;
            }
            else
            {
                ApplyTextTheme.ApplyArialH2(textMeshProUnit, true);
                textMeshProUnit.color = MainSystem.userPrefs.defaultWallLineColour;
                textMeshProValue.color = MainSystem.userPrefs.defaultWallLineColour;
            }
        }

        /// <summary>
        /// Only hides the panel; the canvas and its handler stay for the next Generate.
        /// </summary>
        public void Clean(W2DStructure structure)
        {
            if (MonoPropertyAreaUIHandler.instance != null)
            {
                MonoPropertyAreaUIHandler.instance.Hide();
            }
        }

        public float GetGrossExternalArea()
        {
            return GetPropertyArea(storey => storey.GetGEA());
        }

        public float GetGrossInternalArea()
        {
            return GetPropertyArea(storey => storey.GetGIA());
        }

        public float GetNetInternalArea()
        {
            return GetPropertyArea(storey => storey.GetNIA());
        }

        /// <summary>
        /// Follows the storey chain from Storey.lowest through nextAbove and adds method's value
        /// for each storey. With no lowest storey the result is 0; for example, storeys of 50 and
        /// 40 give 90.
        /// </summary>
        private float GetPropertyArea(Func<Storey, float> method)
        {
            float sum = 0;
            Storey s = Storey.lowest;
            while (s != null)
            {
                sum += method(s);
                s = s.nextAbove;
            }
            return sum;
        }

        public class MonoPropertyAreaUIHandler : MonoBehaviour
        {
            /// <summary>
            /// Set only in Awake, so it refers to the most recent handler that ran Awake.
            /// </summary>
            static MonoPropertyAreaUIHandler _instance;

            public static MonoPropertyAreaUIHandler instance
            {
                get
                {
                    return _instance;
                }
            }

            Canvas _previewCanvas;

            public Canvas previewCanvas
            {
                get
                {
                    return _previewCanvas;
                }
                set
                {
                    _previewCanvas = value;
                }
            }

            #region TEXT_UI

            TMPro.TextMeshProUGUI _netInternalAreaText;

            /// <summary>
            /// Found by name and styled on first use, then cached; Unity's null check also finds it
            /// again after the object is destroyed.
            /// </summary>
            TMPro.TextMeshProUGUI netInternalAreaText
            {
                get
                {
                    if (_netInternalAreaText == null)
                    {
                        Transform netArea = transform.GetComponentInChildren<Transform>("NetInternalArea");
                        _netInternalAreaText = netArea.GetComponentInChildren<TextMeshProUGUI>("ValueText");
                        ApplyTextTheme.ApplyArialH2(_netInternalAreaText);
                    }
                    return _netInternalAreaText;
                }
            }

            TMPro.TextMeshProUGUI _grossInternalAreaText;

            TMPro.TextMeshProUGUI grossInternalAreaText
            {
                get
                {
                    if (_grossInternalAreaText == null)
                    {
                        Transform grossArea = transform.GetComponentInChildren<Transform>("GrossInternalArea");
                        _grossInternalAreaText = grossArea.GetComponentInChildren<TextMeshProUGUI>("ValueText");
                        ApplyTextTheme.ApplyArialH2(_grossInternalAreaText);
                    }
                    return _grossInternalAreaText;
                }
            }

            TMPro.TextMeshProUGUI _grossExternalAreaText;

            TMPro.TextMeshProUGUI grossExternalAreaText
            {
                get
                {
                    if (_grossExternalAreaText == null)
                    {
                        Transform grossArea = transform.GetComponentInChildren<Transform>("GrossExternalArea");
                        _grossExternalAreaText = grossArea.GetComponentInChildren<TextMeshProUGUI>("ValueText");
                        ApplyTextTheme.ApplyArialH2(grossExternalAreaText);
                    }
                    return _grossExternalAreaText;
                }
            }

            #endregion


            float _netInternalArea = 0;

            /// <summary>
            /// Write-only: storing a value also writes it, formatted as a square unit, to the
            /// matching text.
            /// </summary>
            public float netInternalArea
            {
                set
                {
                    _netInternalArea = value;
                    netInternalAreaText.text = value.ShowAsUnitSq();
                }
            }
            float _grossInternalArea = 0;

            public float grossInternalArea
            {
                set
                {
                    _grossInternalArea = value;
                    grossInternalAreaText.text = value.ShowAsUnitSq();
                }
            }

            float _grossExternalArea = 0;

            public float grossExternalArea
            {
                set
                {
                    _grossExternalArea = value;
                    grossExternalAreaText.text = value.ShowAsUnitSq();
                }
            }

            /// <summary>
            /// Read by SetupPreviewLayout as the height of the label strip.
            /// </summary>
            public float layoutHeight;

            /// <summary>
            /// Found by name under the canvas on each access; the result is not cached.
            /// </summary>
            public RectTransform previewLayOutGroup
            {
                get
                {
                    Transform area = _previewCanvas.transform;
                    return UIHelper.FindObject<RectTransform>(area, "LayoutGroup");
                }

            }

            public RectTransform disclaimerPanelRect
            {
                get
                {
                    Transform area = _previewCanvas.transform;
                    return UIHelper.FindObject<RectTransform>(area, "DisclaimerPanel");
                }
            }

            /// <summary>
            /// The text theme is applied again on every read.
            /// </summary>
            public TextMeshProUGUI disclaimerText
            {
                get
                {
                    Transform area = _previewCanvas.transform;
                    var text = UIHelper.FindObject<TextMeshProUGUI>(area, "DisclaimerText");
                    ApplyTextTheme.ApplyArialH2(text);
                    return text;
                }
            }

            /// <summary>
            /// Internal so Generate can set the instance right after AddComponent.
            /// </summary>
            internal void Awake()
            {
                _instance = this;
            }

            /// <summary>
            /// Styles each group's title once, reaching the group through its value text's parent.
            /// </summary>
            void Start()
            {
                ChangeStyleOfTitleText(netInternalAreaText.transform.parent);
                ChangeStyleOfTitleText(grossInternalAreaText.transform.parent);
                ChangeStyleOfTitleText(grossExternalAreaText.transform.parent);
            }

            /// <summary>
            /// The panel always becomes active; the layout group and disclaimer capture turn on
            /// only for a capture.
            /// </summary>
            public void Show(bool capturePreview = false)
            {
                gameObject.SetActive(true);
                previewLayOutGroup.gameObject.SetActive(capturePreview);
                SetAreaUIPosition(AspectRatioHandler.screenShotUIAreaPosition);

                if (capturePreview)
                {
                    CameraController.self.disclaimerController.Capture(capturePreview);
                }
                else
                {
                    CameraController.self.disclaimerController.Capture(false);
                }
            }

            /// <summary>
            /// The panel always becomes inactive, and the disclaimer always leaves capture mode;
            /// the layout group follows the flag.
            /// </summary>
            public void Hide(bool capturePreview = false)
            {
                gameObject.SetActive(false);
                previewLayOutGroup.gameObject.SetActive(capturePreview);
                CameraController.self.disclaimerController.Capture(false);
            }

            void SetAreaUIPosition(Vector2 position)
            {
                previewLayOutGroup.anchoredPosition = position;
            }
        }
    }
}
