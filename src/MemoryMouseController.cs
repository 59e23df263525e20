/*
 * Overrides every mouse hook to do nothing: hit handlers return false and miss handlers are empty.
 */
using UnityEngine;

public class MemoryMouseController : MouseController {

    protected override bool ProcessHit(RaycastHit hit, MouseController.Click click)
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
