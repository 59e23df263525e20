/*
 * Declares a class with no members, so it carries no state or behavior.
 */
using UnityEngine;

public class GameGUI_Menu_Options {
}
