using UnityEngine;

/// <summary>
/// None, Waiting, Wait and Deny all hold 0, so a switch can list only one of them as a case.
/// </summary>
public enum DialogResult { None, Abort, Confirm, Cancel, Waiting = None, Wait = None, Deny = None }; // Waiting/Wait/Deny: the player hasn't answered yet
