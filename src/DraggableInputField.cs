/*
 * Builds a draggable text input from a Resources prefab, puts it on the Preview layer under the
 * camera's canvas, and widens it to fit its text on each change. CreateDraggableInputField must be
 * called first; until then every property and reference is null.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DraggableInputField
{
    public APEXInputField editInputField
    {
        get { return _editInputField; }
    }

    public FlexibleDraggableObject draggableButton
    {
        get { return _draggableButton; }
    }

    public Text inputText
    {
        get { return _inputText; }
    }
    
    private APEXInputField _editInputField;
    private FlexibleDraggableObject _draggableButton;
    private Text _inputText;

    public Transform draggableTransform;
    public RectTransform draggableInputFieldRect;
    
    public void CreateDraggableInputField()
    {
        GameObject instGo = GameObject.Instantiate(Resources.Load("UI/DraggableInputField")) as GameObject;
        draggableTransform = instGo.transform;

        Utils.SetRecursiveLayer(instGo.transform, "Preview");

        _editInputField = instGo.GetComponentInChildren<APEXInputField>();
        _draggableButton = draggableTransform.FindObject<FlexibleDraggableObject>("DraggableButton");
        draggableInputFieldRect = _editInputField.transform as RectTransform;

        instGo.transform.SetParent(CameraController.self.newCanvas.transform);
        instGo.transform.localScale = Vector3.one;
        // As the first sibling it is drawn beneath every later sibling on the canvas.
        instGo.transform.SetAsFirstSibling();

        Text txt = _editInputField.inputField.textComponent;
        // Overflow stops the text from wrapping or clipping while the rect is still being resized
        // to fit it.
        txt.horizontalOverflow = HorizontalWrapMode.Overflow;
        txt.verticalOverflow = VerticalWrapMode.Overflow;
        txt.alignment = TextAnchor.MiddleCenter;

        ApplyTextTheme.ApplyArialH2(txt);
        _inputText = txt;

        ApplyButtonTheme.ApplyInputFieldColor(_editInputField.GetComponent<EInputField>());

        // Each edit resizes the field; characters past maxLength are refused by the input field.
        _editInputField.GetComponent<EInputField>().onValueChanged.AddListener(UpdateSizeDelta);
        _editInputField.GetComponent<EInputField>().characterLimit = maxLength;
    }

    /// <summary>
    /// The initializer runs at construction, so the value 200 is already set when
    /// CreateDraggableInputField reads it.
    /// </summary>
    private int maxLength = 200;

    private void UpdateSizeDelta(string valueText)
    {
        RectTransform rect = editInputField.transform as RectTransform;

        Text inputFieldTxtCmp = editInputField.inputField.textComponent;

        TextGenerator textGen = new TextGenerator();
        TextGenerationSettings tgSettings = inputFieldTxtCmp.GetGenerationSettings(new Vector2(float.MaxValue, float.MaxValue));
        tgSettings.generateOutOfBounds = true;

        float paddingXHorizontalLayoutGroup = 30;
        float currentPreSizeDeltaHeight = rect.sizeDelta.y;
        // Width is the larger of the layout's preferred width and the summed glyph advances, plus
        // 30 padding. For example, preferred 120 and advances 118 give 150, while the height is
        // kept.
        float newWidth = Mathf.Max(inputFieldTxtCmp.preferredWidth,
            CalculateTextWidth(inputFieldTxtCmp, editInputField.inputField.text)) + paddingXHorizontalLayoutGroup;

        rect.sizeDelta = new Vector2(newWidth, currentPreSizeDeltaHeight);
    }

    private float CalculateTextWidth(Text textComponent, string textValue)
    {
        int fontSize = textComponent.fontSize;
        FontStyle fontStyle = textComponent.fontStyle;
        Font font = textComponent.font;
        
        // Requesting the glyphs first fills the font texture so GetCharacterInfo returns their
        // metrics.
        font.RequestCharactersInTexture(textValue, fontSize, fontStyle);
        
        CharacterInfo characterInfo = new CharacterInfo();

        float totalWidth = 0;
        int charCount = textValue.Length;
        // Advances are added without kerning, and an empty string gives 0.
        for (int i = 0; i < charCount; i++)
        {
            font.GetCharacterInfo(textValue[i], out characterInfo, fontSize, fontStyle);
            totalWidth += characterInfo.advance;
        }

        return totalWidth;
    }

}
