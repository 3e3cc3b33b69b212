/*
 * Coordinates a match in the game scene. It counts loaded signals from GamePlayer's static event.
 * Once that count equals the lobby's player count, it builds decks if the first player's deck is
 * empty and deals opening hands of four. Card plays arrive through another static event. A player
 * may hold at most one queued card and must have enough AP, which is deducted at once and refunded
 * on retraction. Queued plays are kept as CardIntent records in cardsToBePlayed.
 */
using System;
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : NetworkBehaviour
{
    [Header("Systems")]
    [SerializeField] CardManager cardManager;
    [SerializeField] List<Button> playerSpawnPositions;
    [SerializeField] List<Button> enemySpawnPositions;
    [SerializeField] Enemy enemyPrefab;
    [SerializeField] Player playerPrefab;
    [SerializeField] public static List<Player> players;
    [SerializeField] static List<Enemy> enemies;



    [SerializeField] Sprite commandoSprite;
    [SerializeField] Sprite generalSprite;
    [SerializeField] Sprite medicSprite;
    [SerializeField] Sprite jeffSprite;


    /// <summary>
    /// HasAlreadyPlayedCard keeps this list to at most one entry per owner index.
    /// </summary>
    List<CardIntent> cardsToBePlayed = new List<CardIntent>();
    List<Intent> enemyIntents;
    int loadedPlayers;
    int round;



    private class Intent
    {
        public int id;
        public int damage;
    }
    private class CardIntent
    {
        public Card card;
        public int ownerID;
        public Enemy enemyTarget;
        public Player allyTarget;
    }

    public void RetractCard(int ownerID)
    {

        // Removing inside the foreach works only because break exits right after; iterating on
        // would throw on the modified list.
        foreach (CardIntent cI in cardsToBePlayed)
        {
            if (cI.ownerID == ownerID)
            {
                cardsToBePlayed.Remove(cI);

                GamePlayer callingPlayer = Room.GamePlayers[ownerID];
                callingPlayer.AP = callingPlayer.AP + cI.card.CardStats.APcost;
                break;
            }
        }

    }

    NetworkManagerLobby room;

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

    int maxCards = 7;

    /// <summary>
    /// Returns without effect if the owner already has a queued card or has too little AP; with 3
    /// AP, a card costing 2 leaves 1 AP.
    /// </summary>
    public void PlayCard(Card card, int ownerID, Enemy enemyTarget, Player allyTarget)
    {
        if (HasAlreadyPlayedCard(ownerID))
        {
            return;
        }

        if (Room.GamePlayers[ownerID].AP < card.CardStats.APcost)
        {
            return;
        }


        CardIntent cardIntent = new CardIntent();
      
        cardIntent.card = card;
        // The stored owner comes from the card ID lookup, while the AP check and deduction use the
        // ownerID argument.
        cardIntent.ownerID = cardManager.GetOwnerOfCardID(card.ID);
        cardIntent.enemyTarget = enemyTarget;
        cardIntent.allyTarget = allyTarget;

        cardsToBePlayed.Add(cardIntent);

        GamePlayer callingPlayer = Room.GamePlayers[ownerID];
        callingPlayer.AP = callingPlayer.AP - card.CardStats.APcost;
    }

   public void AbilityInterpret(Card card, Enemy enemyTarget, Player allyTarget)
    {
    }

    void Start()
    {
        GamePlayer.CardPlayAttempt += PlayCard;
        GamePlayer.CardRetractionRequest += RetractCard;
        GamePlayer.loaded += CanStart;

        // Adds one to the loaded count directly, on top of the loaded events raised by players.
        CanStart(true);
    }

    // The events are static, so a destroyed manager must stop listening.
    void OnDestroy()
    {
        GamePlayer.CardPlayAttempt -= PlayCard;
        GamePlayer.CardRetractionRequest -= RetractCard;
        GamePlayer.loaded -= CanStart;
    }

    void CanStart(bool loaded)
    {
        print("Checking if game can begin...");

        if (loaded)
        {
            loadedPlayers += 1;
        } else
        {
            if (loadedPlayers > 0)
            {
                loadedPlayers -= 1;
                
            }
        }

        // Rechecked on every loaded or unloaded signal, so setup can run more than once.
        if (loadedPlayers == Room.GamePlayers.Count)
        {
            SetupGame();
        }
    }

    /// <summary>
    /// Checks if this a new game, if so, creating all decks. Then the opening hands are drawn
    /// </summary>
    void SetupGame()
    {
        // The first player's empty deck marks a new game.
        if (Room.GamePlayers[0].Deck.Count == 0)
        {
            print("Initial deck creation");
            foreach (GamePlayer player in Room.GamePlayers)
            {
                cardManager.InitialAddCardsToDeck(player, player.SelectedCharacter);
            }
        }
        else
        {
            foreach (GamePlayer player in Room.GamePlayers)
            {
                cardManager.CreateCard("name");
            }
        }

        InitialDraw();
        return;
    }

    void InitialDraw()
    {
        // Since games only just begun, i assuming its too early to exceed hand limit
        foreach (GamePlayer player in Room.GamePlayers)
        {
            // Four cards each, subject to the hand-size check in DrawCards.
            DrawCards(4, player);
        }
    }

    void DrawCards(int count, GamePlayer caller)
    {
        // Checked once before drawing, not per card: a hand of 6 asked to draw 4 passes and ends
        // with 10 cards.
        if (caller.Hand.Count + 1 > maxCards || caller.Draw.Count == 0)
        {
            return;
        }

        cardManager.DrawCards(count, caller);
    }

    /// <summary>
    /// ID is a player index, matched against each queued intent's ownerID.
    /// </summary>
    public bool HasAlreadyPlayedCard(int ID)
    {
        foreach (CardIntent cI in cardsToBePlayed)
        {
            if (cI.ownerID == ID)
            {
                return true;
            }
        }

        return false;
    }
}
