/*
 * Gives each direct child of this object an Enemy component once, on Start.
 */
using UnityEngine;


public class TestBattleMonster : MonoBehaviour
{
	void Start ()
    {
	    for(int i = 0; i < transform.childCount; i++)
        {
            Transform Child = transform.GetChild(i);
            Child.gameObject.AddComponent<Enemy>();
        }
	}
	
	void Update ()
    {
		
	}
}
