/*
 * Scrolls the sprite's shared material texture horizontally over time, keeping its vertical
 * offset, and restores the saved offset when disabled.
 */
using UnityEngine;

public class UVScrollHelper : MonoBehaviour {

    public float scrollSpeed;

    private Vector2 savedOffset;

    private SpriteRenderer sprite;

    private void Start()
    {
        sprite = this.GetComponent<SpriteRenderer>();
        savedOffset = sprite.sharedMaterial.GetTextureOffset("_MainTex");
    }

    private void Update()
    {
        // Wraps into 0 to 1 so the offset stays bounded.
        float x = Mathf.Repeat(Time.time * scrollSpeed, 1f);
        Vector2 offset = new Vector2(x, savedOffset.y);
        sprite.sharedMaterial.SetTextureOffset("_MainTex", offset);
    }

    private void OnDisable()
    {
        sprite.sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
    }
}
