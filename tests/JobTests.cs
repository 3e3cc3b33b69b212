/*
 * Each test starts the game as its own process through Game and drives it with typed commands such
 * as click, type, choose, toggle, slide, hover, point and inspect. It then checks the text of the
 * printed screens. Named and Started chain the steps from the main menu through name entry, and
 * Started goes on to host, pick, ready and start. Tests that pass one prefs file to several games
 * in turn check what a later start keeps. The network tests take a free port and stand in for the
 * host or a guest with plain sockets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Each job from the start, with typed lines as a user acts on the screen.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Goes from the main menu to the play page with a confirmed name. The port is handed to the
    /// game so that a test can later listen or join on it.
    /// </summary>
    static Game Named(string name, int port = 0) => new Game(port: port).Send("click Play", "type Name " + name, "click Confirm");

    /// <summary>
    /// The order matters. The lobby test below shows that Start only enables once the player is
    /// ready with a character, so the character is picked before Ready.
    /// </summary>
    static Game Started(string character) => Named("Ann").Send("click Host", "click " + character, "click Ready", "click Start");

    [Fact]
    public void MainMenuOpensNameEntryReturnsAndQuits()
    {
        using Game game = new Game();
        string menu = game.Screen();
        Assert.Contains("Play [button]", menu);
        // The first screen shows no page yet, only the menu panel.
        Assert.DoesNotContain("Page", menu);
        game.Send("click Play");
        Assert.DoesNotContain("MenuPanel", game.Screen());
        game.Send("click Back");
        Assert.Contains("MenuPanel", game.Screen());
        game.Send("click Quit");
        Assert.True(game.Quits());
    }

    [Fact]
    public void NameEntryTakesOnlyAValidNameAndRemembersIt()
    {
        // Both games share this prefs file, so the second start proves the confirmed name was
        // stored.
        string prefs = Game.NewPrefs();
        using (Game game = new Game(prefs).Send("click Play"))
        {
            // A blank name, or one holding any of ; : / \, leaves Confirm disabled.
            foreach (string name in new[] { " ", "a;b", "a:b", "a/b", @"a\b" })
            {
                game.Send("type Name " + name, "click Confirm");
                Assert.Contains("Confirm [button, disabled]", game.Screen());
            }
            game.Send("type Name Ann");
            Assert.Contains("Confirm [button]", game.Screen());
            game.Send("click Confirm");
            Assert.Contains("PlayPage", game.Screen());
        }
        using Game again = new Game(prefs).Send("click Play");
        // The saved name lets the second start skip the name page and go straight to hosting.
        Assert.DoesNotContain("NamePage", again.Screen());
        again.Send("click Host");
        Assert.Contains("Name1: Ann", again.Screen());
    }

    [Fact]
    public void VideoSettingsWaitForApplyAndApplyAgainAtTheNextStart()
    {
        string prefs = Game.NewPrefs();
        using (Game first = new Game(prefs))
        {
            // Nothing is applied here. The final "-" checks that a non-number in MaxFPS raises no
            // exception. End closes the input so the game exits on its own.
            first.Send("click Settings", "click Video", "choose Resolution 2", "choose DisplayMode 2", "toggle VSync", "type MaxFPS 144", "type MaxFPS -");
            Assert.DoesNotContain("Exception", first.Screen());
            first.End();
        }
        using (Game second = new Game(prefs).Send("click Settings", "click Video"))
        {
            string start = second.Screen();
            // The unapplied resolution and display mode leave no SetResolution line at the next
            // start. The start does set vSync and the frame rate, and MaxFPS keeps 144 after the
            // rejected "-".
            Assert.DoesNotContain("Screen.SetResolution", start);
            Assert.Contains("QualitySettings.vSyncCount 1", start);
            Assert.Contains("Application.targetFrameRate 144", start);
            // Ten 16:9 sizes. Index 2 is 960x540, the size that the Apply below sends to the
            // screen.
            Assert.Contains("Resolution [dropdown 0 of: 320x180 | 640x360 | 960x540 | 1280x720 | 1600x900 | 1920x1080 | 2240x1260 | 2560x1440 | 2880x1620 | 3200x1800]", start);
            second.Send("choose Resolution 2", "choose DisplayMode 2", "toggle VSync", "click Apply");
            string applied = second.Screen();
            Assert.Contains("Screen.SetResolution 960x540 Windowed", applied);
            // VSync was shown on, so toggling it and applying turns it off.
            Assert.Contains("QualitySettings.vSyncCount 0", applied);
            // Back leaves the video page for the settings pages, and a second Back from
            // Multiplayer returns to the branch panel.
            second.Send("click Back", "click Multiplayer");
            Assert.Contains("MultiplayerPage", second.Screen());
            second.Send("click Back");
            Assert.Contains("BranchPanel", second.Screen());
        }
        using Game third = new Game(prefs).Send("click Settings", "click Video");
        string restart = third.Screen();
        // Applied settings are saved. The third start applies them at once and shows the saved
        // choices in the controls.
        Assert.Contains("Screen.SetResolution 960x540 Windowed", restart);
        Assert.Contains("DisplayMode [dropdown 2 of", restart);
        Assert.Contains("VSync [toggle off]", restart);
    }

    [Fact]
    public void AudioSlidersSetTheMixerAndSavedVolumesApplyAtTheNextStart()
    {
        string prefs = Game.NewPrefs();
        using (Game game = new Game(prefs).Send("click Settings", "click Audio", "slide Master 0.5", "slide Music 0.1"))
        {
            string screen = game.Screen();
            // The printed dB values match 20·log10 of the slider value: 0.5 gives 20 × −0.30103 =
            // −6.02, and 0.1 gives 20 × −1 = −20.
            Assert.Contains("AudioMixer.SetFloat MasterVolume -6.02 dB", screen);
            Assert.Contains("AudioMixer.SetFloat MusicVolume -20 dB", screen);
            game.Send("click Save").End();
        }
        using Game again = new Game(prefs);
        // No slider is touched on this start, so these lines come from the saved volumes.
        string start = again.Screen();
        Assert.Contains("AudioMixer.SetFloat MasterVolume -6.02 dB", start);
        Assert.Contains("AudioMixer.SetFloat MusicVolume -20 dB", start);
    }

    [Fact]
    public void InterfaceSoundsPlayOnHoverClickAndTyping()
    {
        using Game game = new Game().Send("hover Play");
        // Each action plays a clip, and the clip is named in the log line.
        Assert.Contains("AudioSource.PlayOneShot hover", game.Screen());
        game.Send("click Play");
        Assert.Contains("AudioSource.PlayOneShot click", game.Screen());
        game.Send("type Name A");
        Assert.Contains("AudioSource.PlayOneShot type", game.Screen());
    }

    [Fact]
    public void HostingOpensTheLobbyWithTheHostNotReady()
    {
        using Game game = Named("Ann").Send("click Host");
        string lobby = game.Screen();
        // Hosting leaves the play page and puts the host in slot 1, not ready, with Start
        // disabled.
        Assert.DoesNotContain("PlayPage", lobby);
        Assert.Contains("Name1: Ann", lobby);
        Assert.Contains("Ready1: Not Ready", lobby);
        Assert.Contains("Start [button, disabled]", lobby);
    }

    [Fact]
    public void LobbyPicksReadiesAndStartsOnceReadyWithACharacter()
    {
        using Game game = Named("Ann").Send("click Host", "click Ready");
        // Ready alone is not enough while no character is picked.
        Assert.Contains("Start [button, disabled]", game.Screen());
        game.Send("click Ready", "click Medic");
        Assert.Contains("MedicPick: Ann", game.Screen());
        game.Send("click Ready");
        Assert.Contains("Start [button]", game.Screen());
        game.Send("click Ready");
        string unready = game.Screen();
        Assert.Contains("Ready1: Not Ready", unready);
        Assert.Contains("Start [button, disabled]", unready);
        // The character shows in lower case ("medic") although the button reads Medic.
        game.Send("click Ready", "click Start", "inspect GamePlayer");
        string started = game.Screen();
        Assert.Contains("Scene Assets/Scenes/GameScene.unity", started);
        Assert.Contains("DisplayName = Ann", started);
        Assert.Contains("SelectedCharacter = medic", started);
    }

    [Fact]
    public async Task JoinDoesNothingBlankRetriesWithNoHostAndClosesOnReachingOne()
    {
        // The port is free at this moment, so the first attempts at 1196 find no host on it.
        int port = Game.FreePort();
        using Game game = Named("Bob", port).Send("click Join", "click Join");
        string blank = game.Screen();
        Assert.Contains("ConnectionPage", blank);
        Assert.Contains("Join [button]", blank);
        game.Send("type Address localhost", "click Join");
        // A failed attempt takes time, so Until keeps showing screens until Join is offered again.
        game.Until("Join [button]");

        // With a listener now on the port, the next Join reaches it. The game sends the line
        // AddPlayer and closes its connection page.
        TcpListener host = new TcpListener(IPAddress.Loopback, port);
        host.Start();
        game.Send("click Join");
        using TcpClient client = await host.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal("AddPlayer", new StreamReader(client.GetStream()).ReadLine());
        Assert.DoesNotContain("ConnectionPage", game.Screen());
        host.Stop();
    }

    [Fact]
    public void HostTakesJoinsUntilFullDropsLeaversAndRefusesOnceStarted()
    {
        int port = Game.FreePort();
        using Game game = Named("Ann", port).Send("click Host", "click Medic", "click Ready");
        // Waiting for one screen makes sure the lobby is up before the guests connect.
        game.Screen();
        // Three guests fill slots 2 to 4. A fourth join is refused, which shows as a read of 0
        // bytes or a reset.
        TcpClient[] guests = Enumerable.Range(0, 3).Select(i => Game.Join(port)).ToArray();
        game.Until("Name2: Loading...", "Name4: Loading...");
        Assert.True(Game.Refused(Game.Join(port)));
        // Start with guests still loading starts nothing: the scene stays the main menu.
        game.Send("click Start");
        Assert.Contains("Scene Assets/Scenes/MainMenu.unity", game.Screen());

        foreach (TcpClient guest in guests)
        {
            guest.Close();
        }
        // Closing the sockets drops each guest. Afterwards the host's own lobby player is the only
        // one left, so Start now loads the game scene and further joins are refused.
        game.Until("connection 1 closed", "connection 2 closed", "connection 3 closed");
        Assert.Single(Regex.Matches(game.Screen(), "^LobbyPlayer$", RegexOptions.Multiline));
        game.Send("click Start");
        Assert.Contains("Scene Assets/Scenes/GameScene.unity", game.Screen());
        Assert.True(Game.Refused(Game.Join(port)));
    }

    [Fact]
    public void StartingDealsAnOpeningHandFromTheCharactersDeck()
    {
        using Game game = Started("Commando").Send("inspect GamePlayer");
        string screen = game.Screen();
        Assert.Contains("SelectedCharacter = commando", screen);
        // Five distinct card IDs make up the commando deck listing.
        Assert.Equal(5, Regex.Matches(Regex.Match(screen, "Deck = .*").Value, @"ID: (\d+)").Select(m => m.Value).Distinct().Count());
        Assert.Contains("Draw: 1", screen);
        // Expected text per card: colour, damage, cost and description. Guard has no damage, which
        // leaves two spaces after its colour.
        Dictionary<string, string> cards = new Dictionary<string, string>
        {
            ["Strike"] = "255,150,150 6 1 Deal 6 damage.",
            ["Barrage"] = "255,150,150 10 2 Deal 10 damage.",
            ["Guard"] = "200,200,255  1 Gain 5 defense.",
        };
        // Captures the colour, name, damage, cost and description of each card in the hand. The
        // hand holds 4 cards, and the deck listing showed 5 IDs.
        MatchCollection hand = Regex.Matches(screen, @"Card \(colour (.*)\)\n +Name: (.*)\n +Damage: (.*)\n +Cost: (.*)\n +Desc: (.*)\n");
        Assert.Equal(4, hand.Count);
        Assert.All(hand, card => Assert.Equal(cards[card.Groups[2].Value], string.Join(" ", card.Groups[1], card.Groups[3], card.Groups[4], card.Groups[5])));
    }

    [Fact]
    public void PlayingSpendsApOneCardAtATimeAndRetractRefunds()
    {
        using Game game = Started("Jeff");
        List<string> hand = Regex.Matches(game.Screen(), @"Name: (\w+)").Select(m => m.Groups[1].Value).ToList();
        string Play(string card)
        {
            // Points at x = 100 × (position in the hand + 1), y = 100. A card third in the printed
            // hand is pointed at x = 300. The test then clicks the hand and reads AP.
            game.Send($"point {100 * (hand.IndexOf(card) + 1)} 100", "click Hand", "inspect GamePlayer");
            return Regex.Match(game.Screen(), @"AP = (\d+)").Groups[1].Value;
        }
        // Jackpot leaves AP at 3. Strike costs 1 per the table above, so AP drops to 2. The Guard
        // play leaves AP at 2, as only one card goes in at a time. Retract gives the point back,
        // bringing AP to 3.
        Assert.Equal("3", Play("Jackpot"));
        Assert.Equal("2", Play("Strike"));
        Assert.Equal("2", Play("Guard"));
        game.Send("click Retract", "inspect GamePlayer");
        Assert.Contains("AP = 3", game.Screen());
    }

    [Fact]
    public void TheEnemyShowsItsSprite()
    {
        using Game game = Started("General");
        // The enemy must carry a sprite, and the screen marks it with this text.
        Assert.Contains("Enemy [sprite placeholder]", game.Screen());
    }
}
