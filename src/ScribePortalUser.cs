/*
 * Holds the record of one portal user as plain public fields, so Unity's serializer, for example
 * JsonUtility, can read and write it by field name. Dates are kept as strings exactly as received,
 * with no parsing or checks here.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable is what lets Unity serialize instances of this class, whether as fields of other
/// serialized objects or through JsonUtility.
/// </summary>
[System.Serializable]
public class ScribePortalUser
{
    /// <summary>
    /// An int, so an ID absent from the source data stays 0 after deserialization.
    /// </summary>
    [SerializeField]
    public int ID;
    /// <summary>
    /// This identifier is used by the user to login
    /// </summary>
    [SerializeField]
    public string Username;
    /// <summary>
    /// This identifier is used by the user to login
    /// </summary>
    [SerializeField]
    public string Password;
    /// <summary>
    /// The name that will be presented to other users of the same portal network.
    /// This name can be similar/the same but UserId/player number should always be unqiue to each user
    /// </summary>
    [SerializeField]
    public string DisplayName;
    /// <summary>
    /// Email address of the user
    /// </summary>
    [SerializeField]
    public string Email;
    /// <summary>
    /// Last IP Address of the user when they last logged in
    /// </summary>
    [SerializeField]
    public string LastIPAddress;
    /// <summary>
    /// This tracks which user created the row item on the api.
    /// Which is most likely superadmin user
    /// </summary>
    [SerializeField]
    public string CreatedBy;
    /// <summary>
    /// This track which user modified the row item on the api
    /// </summary>
    [SerializeField]
    public string ModifiedBy;
    /// <summary>
    /// This is the datetime of when the row item was created
    /// </summary>
    [SerializeField]
    public string CreatedDate;
    /// <summary>
    /// Last time the row was updated on the api
    /// </summary>
    [SerializeField]
    public string ModifiedDate;
    /// <summary>
    /// Marked if the row was remove/deleted
    /// </summary>
    [SerializeField]
    public bool IsDeleted;
    /// <summary>
    /// Flags the portal user to marked if the user decide to remember the password
    /// </summary>
    [SerializeField]
    public bool IsRemembered;
    /// <summary>
    /// Date tracked when the user last acknowledged logged
    /// </summary>
    [SerializeField]
    public string LastLoginDate;
    /// <summary>
    /// Stored as text like the other dates; nothing in this class sets or compares it.
    /// </summary>
    [SerializeField]
    public string LastSyncDate;
}
