using UnityEngine;

/// <summary>
/// Property attribute for grouping multiple properties as read only
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}

/// <summary>
/// Property attribute for beggining a group of a read only and a not read only group
/// </summary>
public class BeginReadOnlyGroupAttribute : PropertyAttribute
{
}

/// <summary>
/// Property attribute for closing a group of a read only and a not read only group
/// </summary>
public class EndReadOnlyGroupAttribute : PropertyAttribute
{
}
