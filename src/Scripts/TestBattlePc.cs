using UnityEngine;

public class TestBattlePc : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Each direct child gets a Character; deeper descendants are skipped.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform Child = transform.GetChild(i);
            Child.gameObject.AddComponent<Character>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
