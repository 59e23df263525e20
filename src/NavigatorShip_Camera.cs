#region Using Statements

using UnityEngine;

#endregion

/// <summary>
/// Holds no members and is referenced nowhere.
/// </summary>
public class NavigatorShip_Camera
{
	
}
