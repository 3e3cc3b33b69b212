/*
 * Ally target data in plain fields, not SyncVars: health, defense, name, sprite.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Player : NetworkBehaviour
{
    public int Hp;
    public int Defense;
    public string Name;
    public Sprite Sprite;
}
