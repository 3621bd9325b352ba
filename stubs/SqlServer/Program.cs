// Stand-in for Microsoft SQL Server, used by the tests and the example program: SQL Server cannot run here.
// It speaks SQL Server's wire protocol (TDS 7.4) on 127.0.0.1, enough for Mono's System.Data.SqlClient, and runs
// the T-SQL subset the library sends in SQLite (Microsoft.Data.Sqlite / SQLitePCLRaw), translating it on the way.
// Usage: SqlServerStandIn <port|0> [--db <file.sqlite>] [--init <file.sql>]
//   port 0 picks a free port and prints "PORT <n>"; "READY" is printed once listening.
//   Without --db the database is in memory, one database shared by every client connection.
//   --init runs a T-SQL file first, split into batches on lines that are just GO (as sqlcmd does).
// It stops when its standard input is closed or on SIGTERM/SIGINT.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace SqlServerStandIn;

static class Program {
	static int Main(string[] args) {
		if (args.Length < 1 || !int.TryParse(args[0], out int port)) return Usage();
		string dbPath = ":memory:", init = null;
		for (int i = 1; i < args.Length; i++) {
			if (args[i] == "--db" && i + 1 < args.Length) dbPath = args[++i];
			else if (args[i] == "--init" && i + 1 < args.Length) init = args[++i];
			else return Usage();
		}
		var db = new Db(dbPath);
		if (init != null && !db.RunScript(File.ReadAllText(init))) return 1;
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		if (port == 0) Console.WriteLine("PORT " + ((IPEndPoint)listener.LocalEndpoint).Port);
		Console.WriteLine("READY");
		Console.Out.Flush();

		var exit = new ManualResetEventSlim();
		using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; exit.Set(); });
		using var intr = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; exit.Set(); });
		new Thread(() => { try { while (Console.In.Read() >= 0) { } } catch (IOException) { } exit.Set(); }) { IsBackground = true }.Start();
		new Thread(() => {
			int id = 50;
			while (true) {
				TcpClient c;
				try { c = listener.AcceptTcpClient(); } catch (Exception) { return; }
				c.NoDelay = true;
				var s = new Session(db, c, Interlocked.Increment(ref id));
				new Thread(s.Run) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
		exit.Wait();
		listener.Stop();
		db.Close();
		return 0;
	}

	static int Usage() {
		Console.Error.WriteLine("usage: SqlServerStandIn <port|0> [--db <file.sqlite>] [--init <file.sql>]");
		return 2;
	}
}

/// <summary>An error reported to the client as an ERROR token (SqlException.Number is Number).</summary>
sealed class SqlErr : Exception {
	public readonly int Number, Class;
	public SqlErr(int number, string message, int cls = 16) : base(message) { Number = number; Class = cls; }
}
