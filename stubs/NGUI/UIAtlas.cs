// Replaces NGUI's UIAtlas (NGUI is not here): the sprite sheet a UISprite draws from; no art is here, so it holds nothing.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
