/*
 * Runs lobby, deck, scene-reload, sprite and sound rules in-process with xUnit. Each test builds
 * its own objects, drives them through public methods and asserts on the resulting state. The last
 * two tests compare console text captured by Output, which swaps Console.Out for one action and
 * puts it back even if that action throws.
 */
using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules under the jobs that no single player can reach from the screen, run in this process.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ATakenCharacterIsRefusedOnlyTheLeaderStartsAndEachPlayerIsSwapped()
    {
        NetworkManagerLobby room = new GameObject().AddComponent<NetworkManagerLobby>();
        Scenes.Set(room, "menuScene", SceneManager.GetActiveScene().path, "lobbyPlayerPrefab", Scenes.LobbyPlayerPrefab.GetComponent<LobbyPlayer>(), "gamePlayerPrefab", Scenes.GamePlayerPrefab.GetComponent<GamePlayer>());
        room.OnServerAddPlayer(new NetworkConnectionToClient(0));
        room.OnServerAddPlayer(new NetworkConnectionToClient(1));
        // The test treats the first added connection as the leader, and the start assertions below
        // depend on that order.
        LobbyPlayer leader = room.RoomPlayers[0];
        LobbyPlayer guest = room.RoomPlayers[1];
        leader.DisplayName = "Ann";
        guest.DisplayName = "Bob";
        guest.SelectedCharacter = "medic";

        // Index 2 must be refused because the guest already holds medic; index 0 then gives
        // commando, as the final assertion expects.
        leader.OnSelectCharacter(2);
        Assert.Null(leader.SelectedCharacter);
        leader.OnSelectCharacter(0);
        leader.OnReadyButtonClicked();
        // Starting is blocked until the guest is also ready.
        Assert.False(room.CanStart());
        guest.IsReady = true;
        Assert.True(room.CanStart());

        // The game scene path must be added before either start click.
        SceneManager.AddScene(Scenes.GamePath, () => { });
        guest.OnStartButtonClicked();
        // The guest's click creates no game players; only the leader's click converts both, in
        // lobby order.
        Assert.Empty(room.GamePlayers);
        leader.OnStartButtonClicked();
        Assert.Equal(new[] { "Ann commando", "Bob medic" }, room.GamePlayers.Select(p => p.DisplayName + " " + p.SelectedCharacter));
    }

    [Fact]
    public void DecksComeFromTheCardFilesWithUniqueIdsAndDrawingStopsWhenThePileIsEmpty()
    {
        NetworkManagerLobby room = new GameObject().AddComponent<NetworkManagerLobby>();
        CardManager cards = new GameObject().AddComponent<CardManager>();
        // An unknown character yields an empty deck and an unknown card name yields a null stat
        // instead of throwing.
        Assert.Empty(cards.GetDefaultDeck("nobody"));
        Assert.Null(CardStats.CreateCardStat("nothing"));
        foreach (string character in room.Characters)
        {
            GamePlayer player = Object.Instantiate(Scenes.GamePlayerPrefab).GetComponent<GamePlayer>();
            room.GamePlayers.Add(player);
            cards.InitialAddCardsToDeck(player, character);
            Assert.True(player.Deck.Count >= 4);
            Assert.All(player.Deck, card => Assert.NotNull(card.CardStats));
        }
        // The total card count equals the distinct ID count, so no ID repeats across any player's
        // deck.
        Assert.Equal(room.GamePlayers.Sum(p => p.Deck.Count), room.GamePlayers.SelectMany(p => p.Deck).Select(c => c.ID).Distinct().Count());

        // Index 3 needs at least four characters in room.Characters.
        GamePlayer jeff = room.GamePlayers[3];
        // Asking for 6 cards from a four-card pile gives 4 in hand and leaves the pile empty.
        cards.DrawCards(6, jeff);
        Assert.Equal(4, jeff.Hand.Count);
        Assert.Empty(jeff.Draw);
    }

    [Fact]
    public void AReloadedGameSceneDealsAgainAndTakesEachPlayOnce()
    {
        NetworkManagerLobby room = new GameObject().AddComponent<NetworkManagerLobby>();
        GameObject player = Object.Instantiate(Scenes.GamePlayerPrefab);
        player.GetComponent<GamePlayer>().SelectedCharacter = "commando";
        NetworkServer.AddPlayerForConnection(new NetworkConnectionToClient(0), player);
        SceneManager.AddScene(Scenes.GamePath, Scenes.GameScene);
        SceneManager.LoadScene("GameScene");
        Engine.Step();
        // A second load must deal afresh, and Single then proves the reload added no extra game
        // player.
        SceneManager.LoadScene("GameScene");
        Engine.Step();

        GamePlayer gamePlayer = room.GamePlayers.Single();
        Assert.Equal(5, gamePlayer.Hand.Count);
        gamePlayer.PlayCard(gamePlayer.Hand.First(card => card.CardStats.APcost == 1));
        // A 1-AP card leaving 2 means AP started at 3.
        Assert.Equal(2, gamePlayer.AP);
    }

    [Fact]
    public void AMissingEnemySpriteLogsAnError()
    {
        new GameObject("Enemy").AddComponent<Enemy>().TexturePath = "Enemies/missing";
        Assert.Contains("Error: Sprite not found at path: Enemies/missing", Output(Engine.Step));
    }

    [Fact]
    public void AnUnknownSoundOnlyWarns()
    {
        LobbySoundScript sound = new GameObject().AddComponent<LobbySoundScript>();
        // Trim drops the trailing newline the warning is written with.
        Assert.Equal("Warning: Attempting to run unknown sound boom", Output(() => sound.Play("boom")).Trim());
    }

    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        // The text is read after the console is restored and holds only what the action wrote.
        return writer.ToString();
    }
}
