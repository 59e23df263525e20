/*
 * A mouse controller for the navigator scenes whose hit and miss handlers all do nothing, and
 * whose hit handlers both report false.
 */
#region Using Statements
using UnityEngine;
#endregion

public class NavigatorMouseController : MouseController
{
    protected override bool ProcessHit(RaycastHit hit, Click click)
    {
        return false;
    }

    protected override void ProcessMiss(MouseController.Click click)
    {
        
    }

    protected override bool ProcessCursorHit(RaycastHit hit)
    {
        return false;
    }

    protected override void ProcessCursorMiss(Ray ray)
    {
        
    }
}
