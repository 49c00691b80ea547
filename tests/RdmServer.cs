/*
 * Runs a server process for the TCP tests and shares it through an xUnit collection fixture, so
 * one instance serves every class in the "server" collection and is disposed after all of them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Garrovia.Rdm.Tests
{
    /// <summary>
    /// Starts the stand-in rdmsqld on a free loopback port with a temporary document root, and
    /// ends it by its process id.
    /// </summary>
    public sealed class RdmServer : IDisposable
    {
        private readonly Process myProcess;

        public RdmServer()
        {
            DocumentRoot = Directory.CreateTempSubdirectory("rdmsqld").FullName;
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "rdmsqld"))
            {
                RedirectStandardOutput = true,
            };
            start.ArgumentList.Add("--port");
            start.ArgumentList.Add("0");
            start.ArgumentList.Add("--docroot");
            start.ArgumentList.Add(DocumentRoot);
            myProcess = Process.Start(start);
            string line = myProcess.StandardOutput.ReadLine() ?? "";
            // Port 0 lets the server pick a free port, which it must report as "port N" on its
            // first output line; without that line int.Parse fails on an empty string.
            Port = int.Parse(Regex.Match(line, @"port (\d+)").Groups[1].Value);
        }

        public int Port { get; }

        public string DocumentRoot { get; }

        public void Dispose()
        {
            // The server is sent SIGTERM and awaited before its document root is deleted, so no
            // file in it is still in use.
            Process.Start("kill", "-TERM " + myProcess.Id).WaitForExit();
            myProcess.WaitForExit();
            Directory.Delete(DocumentRoot, true);
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<RdmServer>
    {
    }
}
