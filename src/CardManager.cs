/*
 * Builds and deals cards for the players in the lobby manager's GamePlayers list.
 * InitialAddCardsToDeck reads a character's default card list from a JSON resource, creates a Card
 * for each entry with an ID one above the highest in any deck, and copies the deck into the draw
 * pile. DrawCards then moves random cards from the draw pile to the hand and refreshes the
 * caller's display. GetOwnerOfCardID maps a card ID back to a player's index in the lobby list.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using Mirror;
using Newtonsoft.Json;
using UnityEngine;


public class CardManager : NetworkBehaviour
{
    NetworkManagerLobby room;

    /// <summary>
    /// Caches the singleton on first use; Unity object truthiness makes a destroyed manager count
    /// as missing.
    /// </summary>
    public NetworkManagerLobby Room
    {
        get
        {
            if (room)
            {
                return room;
            }
            return room = NetworkManager.singleton as NetworkManagerLobby;
        }
    }

    public Card CreateCard(string id)
    {
        Card card = new Card();
        card.Initialize(id);
        card.ID = GetHighestID() + 1;

        return card;
    }

    /// <summary>
    /// Returns 0 when the first player's deck is empty; otherwise the largest ID in all decks.
    /// Cards added one at a time therefore get IDs 1, 2, 3 and so on.
    /// </summary>
    int GetHighestID()
    {
        int highestID = 0;

        if (Room.GamePlayers[0].Deck.Count == 0)
        {
            return highestID;
        }

        foreach (GamePlayer player in Room.GamePlayers)
        {
            foreach (Card c in player.Deck)
            {
                if (c.ID > highestID)
                {
                    highestID = c.ID;
                }
            }
        }

        return highestID; 
    }

    private class Deck
    {
        public string character { get; set; }
        public List<string> cards { get; set; }
    }

    private class DeckCollection
    {
        public List<Deck> Decks { get; set; }
    }

    readonly string pathToDefaultDecks = "Cards/defaultDecks";

    public string[] GetDefaultDeck(string character)
    {
        // Load JSON data from file
        string jsonString = Resources.Load<TextAsset>(pathToDefaultDecks).text;

        // Parse JSON data and retrieve deck for specified character
        DeckCollection decks = JsonConvert.DeserializeObject<DeckCollection>(jsonString);
        Deck deck = decks.Decks.FirstOrDefault(d => string.Equals(d.character, character));
        // An unknown character or an absent card list yields an empty array, not null.
        string[] deckList = deck?.cards?.ToArray() ?? new string[0];


        return deckList;
    }

    void AddCardsToDeck(string[] cards, GamePlayer player)
    {
        foreach (string card in cards)
        {
            player.Deck.Add(CreateCard(card));
        }
    }

    public void InitialAddCardsToDeck(GamePlayer player, string character)
    {
        string[] deck = GetDefaultDeck(character);
        AddCardsToDeck(deck, player);

        // A new list of the same Card objects, so drawing removes cards from Draw without
        // shrinking Deck.
        player.Draw = new List<Card>(player.Deck);

    }

    public void DrawCards(int count, GamePlayer caller)
    {
        System.Random rng = new System.Random();

 

        for (int i = 0; i < count; i++)
        {
            print("Deck: " + caller.Deck.Count);
            print("Draw: " + caller.Draw.Count);
            print("Hand: " + caller.Hand.Count);

            // Stops once the draw pile is empty, so a count larger than the pile draws only what
            // is left.
            if (caller.Draw.Count - 1 < 0)
            {
                break;
            }

            // The upper bound is exclusive, so rnd always indexes an existing card.
            int rnd = rng.Next(0, caller.Draw.Count);

            caller.Hand.Add(caller.Draw[rnd]);
            caller.Draw.RemoveAt(rnd);
           
        }
       
        caller.OnDraw();
    }

    public int GetOwnerOfCardID(int ID)
    {
        foreach (GamePlayer player in Room.GamePlayers)
        {
            foreach (Card card in player.Deck)
            {
                if (card.ID == ID)
                {
                    return Room.GamePlayers.IndexOf(player);
                }
            }
        }

        // No deck holds the ID.
        return -1;
    }
}
