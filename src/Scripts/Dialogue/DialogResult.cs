using UnityEngine;

public enum DialogResult { None, Abort, Confirm, Cancel };
