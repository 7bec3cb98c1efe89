/*
 * Holds an HP slider and an enemy field; Start and Update contain no code.
 */
using UnityEngine;

public class UIEnemyInfoBar : MonoBehaviour
{
    [SerializeField]
    UISlider _sliderHP;

    Creature _enemy;

    void Start()
    {

    }


    void Update()
    {
    }
}
