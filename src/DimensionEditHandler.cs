using UnityEngine;

/// <summary>
/// The view in the dimensions panel where a dimension is edited.
/// </summary>
public class DimensionEditHandler : MonoBehaviour
{
    public GameObject dimensionEditView;

    public void Hide()
    {
        dimensionEditView.SetActive(false);
    }
}
