using UnityEngine;

/// <summary>
/// No members; this class has no storage role.
/// </summary>
public class PirateChaseAction_Storage 
{
    public PirateChaseAction_Storage()
    {}
}
