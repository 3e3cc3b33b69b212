/*
 * Holds a card's numeric ID and its stats, which Initialize loads from the card-stats JSON by
 * string id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Newtonsoft.Json.Linq;
using Mirror;

[Serializable]
public class Card 
{
    public int ID;
    public CardStats CardStats;

    public void Initialize(string id)
    {
        CardStats = CardStats.CreateCardStat(id);   
        Debug.Log("Created card with id " + CardStats?.id);
    }
}
