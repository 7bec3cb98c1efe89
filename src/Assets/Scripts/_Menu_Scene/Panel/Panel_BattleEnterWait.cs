using UnityEngine;
using LO_ClientNetwork;
using Hive;

public class Panel_BattleEnterWait : Panel_Base 
{
}
