/*
 * Networked enemy whose health is a SyncVar, while its attack, defense and name are plain fields.
 * Start attaches a SpriteRenderer if none exists and fills it from the Resources path in
 * TexturePath.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : NetworkBehaviour
{
    public string TexturePath;
    [SyncVar]
    public int Hp = 60;

    public int Attack = 12;
    public int Defense = 8;

    public string Name = "Test";
    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
        }

        // Resources.Load takes a path relative to a Resources folder, without file extension.
        Sprite loadedSprite = Resources.Load<Sprite>(TexturePath);

        if (loadedSprite != null)
        {
            // Assign the loaded texture to the SpriteRenderer
            spriteRenderer.sprite = loadedSprite;
        }
        else
        {
            // The renderer stays without a sprite.
            Debug.LogError("Sprite not found at path: " + TexturePath);
        }
    }
}
