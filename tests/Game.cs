using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// The scripts share static state, so tests run one at a time; each start of the game is its own process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game, run as a user runs it: typed lines in, the console out.
/// </summary>
sealed class Game : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    int read;

    public Game(string prefs = null, int port = 0)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["PLAYERPREFS_FILE"] = prefs ?? NewPrefs();
        start.Environment["GAME_PORT"] = (port == 0 ? FreePort() : port).ToString();
        process = Process.Start(start);
        process.OutputDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
        process.BeginOutputReadLine();
    }

    public static string NewPrefs() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public Game Send(params string[] lines)
    {
        foreach (string line in lines)
        {
            process.StandardInput.WriteLine(line);
        }
        return this;
    }

    /// <summary>
    /// Shows the screen; returns all output since the last screen, up to the end of this one.
    /// </summary>
    public string Screen()
    {
        Send("show");
        for (int wait = 0; wait < 200; wait++, Thread.Sleep(50))
        {
            lock (output)
            {
                string fresh = output.ToString(read, output.Length - read);
                int end = fresh.IndexOf("End of screen");
                if (end >= 0)
                {
                    read += end + "End of screen".Length;
                    return fresh.Substring(0, end);
                }
            }
        }
        throw new Xunit.Sdk.XunitException("No screen came:\n" + output);
    }

    /// <summary>
    /// Shows the screen until what has come since the call holds text.
    /// </summary>
    public string Until(params string[] texts)
    {
        string seen = "";
        for (int wait = 0; wait < 100; wait++, Thread.Sleep(100))
        {
            seen += Screen();
            if (Array.TrueForAll(texts, seen.Contains))
            {
                return seen;
            }
        }
        throw new Xunit.Sdk.XunitException("Never saw " + string.Join(", ", texts) + ":\n" + seen);
    }

    public bool Quits() => process.WaitForExit(10000);

    public void End()
    {
        process.StandardInput.Close();
        process.WaitForExit(10000);
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill();
        }
    }

    /// <summary>
    /// A plain socket as another machine joining on this one.
    /// </summary>
    public static TcpClient Join(int port)
    {
        TcpClient client = new TcpClient { ReceiveTimeout = 10000 };
        client.Connect(IPAddress.Loopback, port);
        client.GetStream().Write(Encoding.ASCII.GetBytes("AddPlayer\n"));
        return client;
    }

    public static bool Refused(TcpClient client)
    {
        try
        {
            return client.GetStream().Read(new byte[1]) == 0;
        }
        catch (IOException e)
        {
            return (e.InnerException as SocketException)?.SocketErrorCode == SocketError.ConnectionReset;
        }
    }
}
