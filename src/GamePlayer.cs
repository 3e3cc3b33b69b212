/*
 * Per-player networked object that holds the card piles and the hand display. When a client starts
 * it, it raises the static loaded event, joins the lobby's GamePlayers list and shows the HUD only
 * for the local player; stopping raises the event again and leaves the list. Card movement happens
 * in CardManager, which then calls OnDraw to rebuild the hand from cardDisplayPrefab into fixed
 * slot objects. SelectCard picks the slot nearest the mouse and raises CardPlayAttempt with this
 * player's index in GamePlayers, which GameManager uses as the owner ID.
 */
using System;
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayer : NetworkBehaviour
{
    // IMPORTANT NOTE: THIS IS A **PLAYER** OBJECT, MEANING ITS A STANDARD CLIENT CLASS. WE DON'T KNOW IF
    // THIS IS THE SERVER. IF YOU WANT SERVER STUFF, LOOK IN GAME MANAGER

    [Header("UI")]
    [SerializeField] GameObject HUD;
    [SerializeField] TMP_Text discardText;
    [SerializeField] TMP_Text drawText;

    /// <summary>
    /// Hand[i] is shown in slot i, and selecting slot i picks Hand[i].
    /// </summary>
    [SerializeField] GameObject[] cardPositions = new GameObject[7];    
    [SerializeField] GameObject cardDisplayPrefab;
    [SerializeField] public List<GameObject> playerPositions;
    [SerializeField] Canvas canvas;

    /// <summary>
    /// SyncVars: values set on the server are copied to clients.
    /// </summary>
    [SyncVar] public string DisplayName = "Loading...";
    [SyncVar] public int Health = 50;
    [SyncVar] public int AP = 3;
    [SyncVar] public int Defense;

    /// <summary>
    /// Deck holds every card the player owns; Draw and Hand hold the same Card objects moved
    /// between them.
    /// </summary>
    public List<Card> Deck = new List<Card>();
    public List<Card> Hand = new List<Card>();
    public List<Card> Discard = new List<Card>();
    public List<Card> Draw = new List<Card>();
    Card selectedCard;
    
    public string SelectedCharacter;

    bool isLoaded;
    public static event Action<Card, int, Enemy, Player> CardPlayAttempt;
    public static event Action<int> CardRetractionRequest;
    public static event Action<bool> loaded;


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

    public override void OnStartClient()
    {
        // Keeps the player and its piles alive when scenes change.
        DontDestroyOnLoad(gameObject);
        isLoaded = true;
        // Raised before this player joins GamePlayers, so a listener comparing counts sees the
        // list without it.
        loaded?.Invoke(isLoaded);
        // A second entry for the same object is refused and logged instead.
        if (!Room.GamePlayers.Contains(this)) {
            Room.GamePlayers.Add(this);
        } else
        {
            Debug.LogWarning(string.Format("Duplicate player detected on host with name {0} and ID [{1}]", DisplayName, netId));
        }

        if (HUD != null)
        {
            HUD.gameObject.SetActive(isLocalPlayer);
        }
    }

    public override void OnStopClient()
    {
        isLoaded= false;
        loaded?.Invoke(isLoaded);
        // !Room also treats a destroyed or absent lobby manager as missing.
        if (!Room || Room.GamePlayers == null)
        { return; }

        Room.GamePlayers.Remove(this);
    }

    public void SetDisplayName(string name)
    {
        DisplayName = name;
    }

    void RenderCardsIntoHand()
    {
        // Only the owning client builds card visuals.
        if (!isOwned) {
            return; 
        }

        foreach(GameObject slot in cardPositions)
        {
            // Removes the single card this method placed in each slot.
            if (slot.transform.childCount> 0)
            {
                Destroy(slot.transform.GetChild(0).gameObject);
            }
        }

        int slotIndex = 0;

        foreach (Card card in Hand)
        {
            GameObject cardGameObject = Instantiate(cardDisplayPrefab);
            cardGameObject.transform.SetParent(cardPositions[slotIndex].transform);
            // SetParent keeps the world transform by default, so local position and scale are
            // reset afterwards.
            cardGameObject.transform.localPosition = new Vector3(0, 0, 0);
            cardGameObject.transform.localScale = new Vector3(1, 1, 1);

            InsertStats(cardGameObject, card.CardStats);
            slotIndex++;
        }
    }

    void InsertStats(GameObject card, CardStats cardStats)
    {
        // Child objects are looked up by the exact names Name, Damage, Cost and Desc.
        TMP_Text nameText = card.transform.Find("Name").GetComponent<TMP_Text>();
        TMP_Text damageText = card.transform.Find("Damage").GetComponent<TMP_Text>();
        TMP_Text costText = card.transform.Find("Cost").GetComponent<TMP_Text>();
        TMP_Text descText = card.transform.Find("Desc").GetComponent<TMP_Text>();

        nameText.text = cardStats.name;

        if (damageText != null)
        {
            // A null damage prints as an empty string.
            damageText.text = cardStats.damage.ToString();
        }

        costText.text = cardStats.APcost.ToString();

        if (descText != null)
        {
            descText.text = cardStats.description;
        }

        string target = cardStats.target;

        Color32 color;

        // Tints the card background by target: enemy red, self blue, ally green, anything else
        // white.
        switch (target)
        {
            case "enemy":
                color = new Color32(255, 150, 150, 255);
                break;
            case "self":
                color = new Color32(200, 200, 255, 255);
                break;
            case "ally":
                color = new Color32(128, 255, 128, 255);
                break;
            default:
                color = Color.white;
                break;
        }


        Image image = card.GetComponent<Image>();
        image.color = color;

    }


    public void OnDraw()
    {
        RenderCardsIntoHand();
        drawText.text = Draw.Count.ToString();
    }
    public void OnDiscard()
    {
        RenderCardsIntoHand();
        discardText.text = Discard.Count.ToString();
    }

    public void PlayCard(Card card)
    {
        // Sends null as the enemy target and a new Player as the ally target; the index in
        // GamePlayers is the owner ID GameManager checks AP against.
        CardPlayAttempt?.Invoke(card, Room.GamePlayers.IndexOf(this), null, new Player());
    }

    public void RetractCard()
    {
        // GameManager refunds the AP of the card queued under this index.
        CardRetractionRequest?.Invoke(Room.GamePlayers.IndexOf(this));
    }

    public void SelectCard()
    {
        // Determine which card is closest AND what point is the mouse ultimately on?

      
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Drops z so distance is measured in the screen plane.
        Vector2 mousePosFlat = new Vector2(mousePosition.x, mousePosition.y);

        // Starting from slot 0 means some slot is always chosen, even when the mouse is far from
        // every card.
        GameObject closestCardGameObject = cardPositions[0];
        float closestDistance = Vector2.Distance(mousePosFlat, new Vector2(cardPositions[0].transform.position.x, cardPositions[0].transform.position.y));

        foreach (GameObject cardGameObject in cardPositions)
        {
            float distance = Vector2.Distance(new Vector2(cardGameObject.transform.position.x, cardGameObject.transform.position.y), mousePosFlat);

            if (distance < closestDistance)
            {
                closestCardGameObject = cardGameObject;
                closestDistance = distance;
            }
        }

        int indexOfClosestVisual = Array.IndexOf(cardPositions, closestCardGameObject);

        // Slots past the current hand size hold no card, so selecting one does nothing.
        if (indexOfClosestVisual < Hand.Count)
        {
            selectedCard = Hand[indexOfClosestVisual];
       
            print(selectedCard);
            PlayCard(selectedCard);
        }
    }


}
