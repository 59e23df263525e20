/*
 * A mouse controller that handles no input: ray hits and cursor hits return false, and misses do
 * nothing.
 */
using UnityEngine;

public class TetrisMouseController : MouseController
{
    protected override bool ProcessHit(RaycastHit hit, Click click)
    {
        return false;
    }

    protected override void ProcessMiss(Click click)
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
