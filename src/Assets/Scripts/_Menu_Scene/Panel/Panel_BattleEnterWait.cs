/*
 * Declares an empty panel type that inherits all behaviour from Panel_Base.
 */
using UnityEngine;
using LO_ClientNetwork;

public class Panel_BattleEnterWait : Panel_Base 
{
}
