/*
 * Declares a MonoBehaviour subclass with no members, adding nothing to what MonoBehaviour
 * provides.
 */
using UnityEngine;

public class IngamePurchaseGUI :MonoBehaviour{
}
