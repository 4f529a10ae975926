// Test helper: starts the game server stand-in (stubs/Server) on a free port with an empty state folder,
// and points the engine stand-in's WWW at it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

public sealed class ServerFixture : IDisposable
{
    readonly Process m_Process;
    public readonly string Url;

    public ServerFixture()
    {
        // Binding a listener to port 0 makes the system pick a free loopback port. Stopping the
        // listener releases the port so the server can bind it. Another process could still take
        // the port between this stop and the server's start.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = "http://127.0.0.1:" + port;

        var exe = Path.Combine(Harness.RepoRoot, "stubs", "Server", "bin", "Release", "net48", "Server.exe");
        var info = new ProcessStartInfo("mono", "\"" + exe + "\"")
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = Harness.RepoRoot
        };
        info.EnvironmentVariables["GAME_SERVER_PORT"] = port.ToString();
        // A new GUID-named path under the temp folder gives each fixture a state location no
        // earlier run used, so the server starts with no saved state.
        info.EnvironmentVariables["GAME_SERVER_STATE"] = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
        var ready = new System.Threading.ManualResetEvent(false);
        m_Process = new Process { StartInfo = info };
        // The constructor blocks until a stdout line starting with "listening on" arrives. Both
        // streams are read, stderr into a handler that drops its lines, so the child never stalls
        // on a full pipe.
        m_Process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("listening on")) ready.Set(); };
        m_Process.ErrorDataReceived += (s, e) => { };
        m_Process.Start();
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
        if (!ready.WaitOne(60000)) throw new InvalidOperationException("the server stand-in did not start");
    }

    /// <summary>A fresh engine whose requests all go to this server.</summary>
    public void Fresh()
    {
        Harness.Fresh();
        // The redirect variable is process-wide, so every engine request in this test process goes
        // to this server until Dispose clears it.
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", Url);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
        // Kill throws InvalidOperationException when the process has already exited; swallowing it
        // lets Dispose still release the process handle.
        try { m_Process.Kill(); } catch (InvalidOperationException) { }
        m_Process.Dispose();
    }
}
