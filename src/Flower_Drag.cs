/*
 * Declares a class whose only member is an empty public constructor.
 */
using UnityEngine;

public class Flower_Drag
{
	public Flower_Drag ()
	{

	}
}
