/*
 * Declares door prototypes and an asset that holds one prototype per door kind. The asset is
 * loaded lazily from Resources and searched by id.
 */
using System;
using UnityEngine;

[Serializable]
public class ArchDoorPrototype : ArchOpeningPrototype
{
    public Door.Type type;
    /// <summary> number of panels that open the other direction </summary>
    public int panel1Count;
    /// <summary> number of panels that open BACK in relation to HINGE </summary>
    public int panel2Count;
    public SizeEvaluator.Axes defaultSize;
}

[CreateAssetMenu(fileName = "BasicDoorTypes", menuName = "Opening/Door Types")]
public sealed class ArchDoorTypes : ScriptableObject
{
    public ArchDoorPrototype singleSwing;
    public ArchDoorPrototype doubleSwing;
    public ArchDoorPrototype bifold;
    public ArchDoorPrototype bifoldCentral;
    public ArchDoorPrototype slide;
    public ArchDoorPrototype slideCavity;
    public ArchDoorPrototype garage;

    private static ArchDoorTypes _instance;
    /// <summary>
    /// Builds a new array on every read, in a fixed order from singleSwing to garage, so GetType
    /// checks the kinds in that order.
    /// </summary>
    public ArchDoorPrototype[] all
    {
        get { return new ArchDoorPrototype[]{singleSwing, doubleSwing, bifold, bifoldCentral, slide, slideCavity, garage}; }
    }

    /// <summary>
    /// Linear search that returns the first prototype whose id matches. When nothing matches it
    /// logs the id and returns null.
    /// </summary>
    public ArchDoorPrototype GetType(string id)
    {
        foreach (var i in all)
            if (i.id == id)
                return i;

        Debug.Log("Unable to Get Door Type: " + id);
        return null;
    }

    public static ArchDoorTypes basicDoors
    {
        get
        {
            // A failed load leaves _instance null, so the next read tries the load again.
            if (_instance == null)
                _instance = Resources.Load<ArchDoorTypes>("Openings/BasicDoorTypes");

            return _instance;
        }
    }
}
