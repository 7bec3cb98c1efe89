/*
 * Declares a Panel_Base subclass that adds no members of its own.
 */
using UnityEngine;

public class Panel_Cheat : Panel_Base
{
}
