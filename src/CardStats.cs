/*
 * Describes one card as read from the Cards array of a JSON resource. CreateCardStat reparses the
 * whole file on each call and maps the first entry whose id matches onto these properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;



[Serializable]
public class CardStats
{
    static string pathToCardStats = "Cards/cardStats";

    public class Abilities
    {
        public List<string> onRejuvenate { get; set; }
        public List<string> onPlay { get; set; }
    }

    
 
    // ACTUAL CARD STATS
    public string id { get; set; }
    public List<string> characters { get; set; }
    public string name { get; set; }
    public int APcost { get; set; }
    public string target { get; set; }
    /// <summary>
    /// Nullable: an entry without damage stays null instead of 0.
    /// </summary>
    public int? damage { get; set; }
    public Abilities abilities { get; set; }
    public string description { get; set; }
    public int rarity { get; set; }
    public string ph1 { get; set; }
    public string ph2 { get; set; }


    public static CardStats CreateCardStat(string id)
    {
        // Load JSON data from file
        string jsonString = Resources.Load<TextAsset>(pathToCardStats).text;

        // Parse JSON data and retrieve card stats for specified id
        JToken? card = JObject.Parse(jsonString)["Cards"]?.FirstOrDefault(c => (string)c["id"] == id);

        if (card == null)
        {
            Debug.LogWarning($"No card found with the id of {id}.");
            // Callers get null, which Card.Initialize logs through a null-conditional access.
            return null;
        }
        CardStats cardStats = card.ToObject<CardStats>();
        return cardStats;
    }



}
