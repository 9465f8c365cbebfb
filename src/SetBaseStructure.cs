/*
 * Holds the shared W2DStructure and the custom and portal note collections in static fields,
 * shared across the whole app.
 */
using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D;
using static Toolbar;

public static class SetBaseStructure
{
	public static W2DStructure w2DStructure;
    public static List<NoteCollection> customNoteCollections = new List<NoteCollection>();
    public static List<NoteCollection> portalNoteCollections = new List<NoteCollection>();
}
