/*
 * Runs a separate database server process for one test class and hands out BusinessCore instances
 * connected to it. The constructor blocks while reading the process's output until it reports a
 * port and READY. Every core from NewCore shares that one database. Dispose closes standard input
 * and waits for the process to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using Quaretix.InShop.BusinessLayer;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in on a free local port with a fresh database made from the library's schema,
    /// and stops it afterwards.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        private readonly Process _Process;

        public StandInFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Output is redirected so the port can be read, and input is redirected so that
            // closing it can stop the process.
            _Process = Process.Start(new ProcessStartInfo("dotnet")
            {
                Arguments = "\"" + Path.Combine(dir, "standin", "SqlServerStandIn.dll") + "\" 0 --init \"" + Path.Combine(dir, "schema.sql") + "\"",
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            string line;
            int port = 0;
            while ((line = _Process.StandardOutput.ReadLine()) != null && line != "READY")
                if (line.StartsWith("PORT ")) port = int.Parse(line.Substring(5));
            if (line == null)
                throw new InvalidOperationException("The SQL Server stand-in did not start");
            ConnectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=shop;User ID=sa;Password=sa;Encrypt=false";
        }

        public string ConnectionString { get; private set; }

        public BusinessCore NewCore()
        {
            return new BusinessCore(ConnectionString);
        }

        public void Dispose()
        {
            _Process.StandardInput.Close();
            // Closing input is the stop signal; if the process has not exited after five seconds,
            // it is killed.
            if (!_Process.WaitForExit(5000)) _Process.Kill();
        }
    }
}
