using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// This is the structure of the content saved and loaded from the web, When we launch a new sketch, LoadNotes gets called,
/// it retreives a NoteContent lists and creates the previous notes saved.
/// </summary>
[System.Serializable]
public class NoteContent
{
    public string NoteType;
    public string BackgroundColour;
    public string TextColour;
    public List<string> Notes;
}
