/*
 * Holds a door's panels, finds them by name under the door's root, gives each a collider side, and
 * passes open, close and reset calls to every panel. HasCollision is true when any panel has
 * latched a contact.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelCollection
{
    private List<Panel> panels;

    public PanelCollection()
    {
        panels = new List<Panel>();
    }

    Door _doorData;
    public Door DoorData
    {
	    get { return _doorData; }
	    set 
	    {
            // Setting the door pushes it to every panel already held; panels added later get it
            // through Add.
            _doorData = value;
	        
	        foreach (Panel p in panels)
	        {
	            p.SetPanelInfo(_doorData);
	        }
        }
    }

    void EvaluatePanelDirection(Panel panel, int side, int panelIndex)
    {
        // Side 0 gives +1 and side 1 gives -1. The sign flips for swingLeft, and again for even
        // bifold panels. For example, a bifold on side 1 with index 2 and swingLeft false goes -1
        // to +1.
        float direction = 1;
        if (side != 0)
            direction = -1.0f;
		
	    if(DoorData.swingLeft)  //incase a left swing door happened to load initially with swingLeft = true then we offset the panel correctly
	        direction = -direction;

        bool doBifoldEvaluate = (DoorData.type == Door.Type.Bifold || DoorData.type == Door.Type.BifoldCentral);
        // Index 0 never occurs, because SetupPanels counts from 1.
        bool panelIsEven = panelIndex != 0 && panelIndex % 2 == 0;

        if (doBifoldEvaluate && panelIsEven)
            direction = -direction;

        panel.ColliderOffsetDirection = direction;
    }

    public List<Panel> GetPanels()
    {
        return panels;
    }

    public void SetupPanels(Transform root)
    {
        for (int side = 0; side < 2; ++side)
        {
            string startName = Door.GetPanelNamePrefix(side);
            Transform child = root;
            // Each search runs under the panel found before it, so panel n+1 must be a child of
            // panel n. The chain stops at the first missing name.
            for (int panelIndex = 1; ; ++panelIndex)
            {
                child = child.Find(startName + panelIndex);
                if (child == null)
                    break;
                // The Panel component is expected on the first child of the first child of each
                // named node.
                Panel pc = child.GetChild(0).GetChild(0).GetComponent<Panel>();
                if (pc == null)
                    Debug.LogError("NO PANEL ATTACHED!");
                else
                {
                    panels.Add(pc);
                    // This reads DoorData, so the door must be set before SetupPanels is called.
                    EvaluatePanelDirection(pc, side, panelIndex);
	            }
            }
        }
    }

    public void ClearPanels()
    {
        panels.Clear();
    }

    public void Add(Panel panel)
    {
        panel.SetPanelInfo(_doorData);
        panels.Add(panel);
    }

    public bool HasCollision
    {
        get
        {
            foreach (Panel p in panels)
                if (p.HasCollision)
                    return true;
            return false;
        }
    }

    public void Open()
    {
        foreach (Panel p in panels)
            p.SetupForOpeningState();
    }

    public void Reset()
    {
        foreach (Panel p in panels)
            p.ResetForNewCollision();
    }

    public void DoFinishedState()
    {
        foreach (Panel p in panels)
            p.ResetForFinishedState();
    }

    public void Close()
    {
        foreach (Panel p in panels)
            p.SetupForClosingState();
    }
}
