// Executor of the SQL Server stand-in: runs parsed T-SQL statements in SQLite and writes the TDS reply tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SQLitePCL;

namespace SqlServerStandIn;

/// <summary>An argument of a procedure call (RPC parameter or EXEC argument).</summary>
sealed class Arg {
	public string Name, RpcName, CallerVar;
	public object Value;
	public bool Output, IsDefault;
	public int Ordinal;
	public ColType Type;
	public PParam Param;
}

/// <summary>One result of a SQLite statement.</summary>
sealed class Res {
	public int N;
	public string Kw;
	public string[] Names, Tabs, Origs, Decls;
	public readonly List<object[]> Rows = new();
	public long Changes;
}

/// <summary>Runs one request (batch, RPC or transaction request) of a session.</summary>
sealed class Exec {
	readonly Db db;
	readonly Session s;
	readonly Buf w;
	Dictionary<string, object> V = Vars();
	Dictionary<string, string> VT = new(StringComparer.OrdinalIgnoreCase);
	public int Mark;
	public string ProcName;
	public long RowCount;
	int depth, status;
	bool procNoCount, returned, firing;
	static readonly byte[] None = Array.Empty<byte>();

	public Exec(Db db, Session s, Buf w) { this.db = db; this.s = s; this.w = w; }
	static Dictionary<string, object> Vars() => new(StringComparer.OrdinalIgnoreCase);

	bool NoCount {
		get => depth > 0 ? procNoCount : s.NoCount;
		set { if (depth > 0) procNoCount = value; else s.NoCount = value; }
	}

	public Tok SysVar(string name) => name.ToUpperInvariant() switch {
		"@@IDENTITY" => new Tok(TK.Raw, "last_insert_rowid()"),
		"@@ROWCOUNT" => new Tok(TK.Num, RowCount.ToString(Conv.Inv)),
		"@@TRANCOUNT" => new Tok(TK.Num, (db.TxOwner == s.Id ? db.TxDepth : 0).ToString(Conv.Inv)),
		"@@ERROR" => new Tok(TK.Num, "0"),
		"@@SPID" => new Tok(TK.Num, s.Id.ToString(Conv.Inv)),
		"@@VERSION" => new Tok(TK.Str, "Microsoft SQL Server 2019 (stand-in over SQLite)"),
		"@@SERVERNAME" => new Tok(TK.Str, "standin"),
		_ => throw new SqlErr(137, $"Must declare the scalar variable \"{name}\"."),
	};

	public void RunBatch(string sql) => RunNodes(Parser.Parse(Lexer.Lex(sql)));

	void RunNodes(List<Node> ns) {
		foreach (var n in ns) {
			if (returned) return;
			RunNode(n);
		}
	}

	void RunNode(Node n) {
		switch (n) {
			case Block b: RunNodes(b.Body); break;
			case IfNode f:
				Mark = w.Len;
				var cond = new List<Tok> { Tok.W("CASE"), Tok.W("WHEN") };
				cond.AddRange(f.Cond);
				cond.AddRange(new[] { Tok.W("THEN"), new Tok(TK.Num, "1"), Tok.W("ELSE"), new Tok(TK.Num, "0"), Tok.W("END") });
				if (Conv.Long(Eval(cond)) == 1) RunNode(f.Then);
				else if (f.Else != null) RunNode(f.Else);
				break;
			case Stmt st:
				Mark = w.Len;
				if (st.ProcDef) { db.AddProc(Proc.Parse(st.T), Tr.Emit(st.T, true)); DoneNoCount(); }
				else RunStmt(st.T);
				break;
		}
	}

	void RunStmt(List<Tok> t) {
		switch (t[0].Up) {
			case "SET": RunSet(t); return;
			case "DECLARE": Declare(t); return;
			case "RETURN": status = t.Count > 1 ? (int)Conv.Long(Eval(t.GetRange(1, t.Count - 1))) : 0; returned = true; return;
			// In this stub, PRINT sends nothing to the client, unlike SQL Server, which returns
			// the text as an informational message. SAVE sets no savepoint, and GRANT, DENY and
			// REVOKE change no permissions.
			case "PRINT": case "USE": case "GO": case "GRANT": case "DENY": case "REVOKE": case "SAVE": return;
			case "BEGIN": if (db.Begin(s.Id)) w.EnvBytes(8, db.TxId, None); return;
			case "COMMIT": { var id = db.TxId; if (db.Commit(s.Id, false)) w.EnvBytes(9, None, id); return; }
			case "ROLLBACK": { var id = db.TxId; db.Rollback(s.Id); w.EnvBytes(10, None, id); return; }
			case "EXEC": case "EXECUTE": ExecStmt(t); return;
			case "RAISERROR": Raise(t); return;
			case "THROW": {
				var a = Tr.Split(t, 1, t.Count);
				if (a.Count < 2) throw new SqlErr(156, "THROW without arguments is not supported by the stand-in.");
				throw new SqlErr((int)Conv.Long(Eval(a[0])), Conv.Str(Eval(a[1])));
			}
			case "TRUNCATE": {
				string name = Tr.StripDbo(t)[^1].T;
				Query($"DELETE FROM {Tr.Q(name)}");
				if (db.Run("SELECT 1 FROM sqlite_master WHERE name = 'sqlite_sequence'").Count > 0) db.Run("DELETE FROM sqlite_sequence WHERE name = ? COLLATE NOCASE", name);
				DoneNoCount();
				return;
			}
			case "CREATE": Create(t); return;
			case "ALTER": Alter(t); return;
			case "DROP": Drop(t); return;
			case "WHILE": case "MERGE": case "GOTO": case "OPEN": case "FETCH": case "CLOSE": case "DEALLOCATE":
				throw new SqlErr(156, $"'{t[0].T}' is not supported by the SQL Server stand-in.");
			case "SELECT":
				var items = Tr.SelectItems(t, 0, out _, out _);
				if (items.Count > 0 && items[0].e - items[0].s >= 2 && t[items[0].s].K == TK.Var && t[items[0].s + 1].Sym("=")) { SelectAssign(t); return; }
				break;
		}
		RunSql(t);
	}

	/// <summary>Runs translated SQL in SQLite; each statement's rows are read into memory.</summary>
	List<Res> Query(string sql, bool metaOnly = false) {
		var list = new List<Res>();
		while (!string.IsNullOrWhiteSpace(sql)) {
			string piece = sql;
			if (raw.sqlite3_prepare_v2(db.H, piece, out sqlite3_stmt st, out sql) != raw.SQLITE_OK) throw db.Error();
			if (st.IsInvalid) continue;
			try {
				var m = Regex.Match(piece, @"^\s*(\w+)");
				var r = new Res { N = raw.sqlite3_column_count(st), Kw = m.Success ? m.Groups[1].Value.ToUpperInvariant() : "" };
				r.Names = new string[r.N]; r.Tabs = new string[r.N]; r.Origs = new string[r.N]; r.Decls = new string[r.N];
				for (int i = 0; i < r.N; i++) {
					r.Names[i] = raw.sqlite3_column_name(st, i).utf8_to_string();
					r.Tabs[i] = raw.sqlite3_column_table_name(st, i).utf8_to_string();
					r.Origs[i] = raw.sqlite3_column_origin_name(st, i).utf8_to_string();
					r.Decls[i] = raw.sqlite3_column_decltype(st, i).utf8_to_string();
				}
				list.Add(r);
				if (metaOnly) continue;
				for (int i = 1, n = raw.sqlite3_bind_parameter_count(st); i <= n; i++) {
					string name = raw.sqlite3_bind_parameter_name(st, i).utf8_to_string();
					if (name == null || !V.TryGetValue(name.Substring(1), out var v)) throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".");
					Db.Bind(st, i, v);
				}
				int rc;
				while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW) if (r.N > 0) r.Rows.Add(Db.Row(st));
				if (rc != raw.SQLITE_DONE) throw db.Error();
				r.Changes = raw.sqlite3_changes(db.H);
			} finally { raw.sqlite3_finalize(st); }
		}
		return list;
	}

	object Eval(List<Tok> expr) {
		var q = new List<Tok> { Tok.W("SELECT") };
		q.AddRange(expr);
		var r = Query(Tr.ToSql(q, this))[^1];
		return r.Rows.Count > 0 ? r.Rows[0][0] : null;
	}

	void Assign(string n, object v) {
		if (!V.ContainsKey(n)) throw new SqlErr(137, $"Must declare the scalar variable \"@{n}\".");
		V[n] = VT.TryGetValue(n, out var ty) ? Conv.Coerce(ty, v) : v;
	}

	void Done(int cmd, long rows) { bool c = !NoCount; w.Done(depth > 0 ? 0xFF : 0xFD, c ? 0x10 : 0, cmd, c ? rows : 0); }
	void DoneNoCount() => w.Done(depth > 0 ? 0xFF : 0xFD, 0, 0, 0);

	void RunSql(List<Tok> t) {
		var info = Tr.AnalyzeSelect(t, db);
		string sql = Tr.ToSql(t, this);
		var (tbl, ev) = firing || s.FmtOnly ? (null, null) : Target(Tr.StripDbo(t));
		var trigs = tbl != null ? db.Triggers(tbl, ev) : null;
		foreach (var r in trigs?.Count > 0 ? Fire(tbl, ev, trigs, sql) : Query(sql, s.FmtOnly)) {
			if (r.N > 0) { Emit(r, info); RowCount = r.Rows.Count; Done(0xC1, r.Rows.Count); }
			else if (r.Kw is "INSERT" or "UPDATE" or "DELETE" or "REPLACE" or "WITH") {
				RowCount = r.Changes;
				Done(r.Kw == "INSERT" ? 0xC3 : r.Kw == "DELETE" ? 0xC4 : 0xC5, r.Changes);
			} else DoneNoCount();
		}
	}

	/// <summary>The table a statement writes by name, and how (INSERT, UPDATE or DELETE).</summary>
	static (string, string) Target(List<Tok> t) {
		string ev = t[0].Up;
		int i = t.Count > 1 && (t[1].Is("INTO") || t[1].Is("FROM")) ? 2 : 1;
		return ev is "INSERT" or "UPDATE" or "DELETE" && i < t.Count && t[i].IsName ? (t[i].T, ev) : (null, null);
	}

	/// <summary>Runs a write to a table with AFTER triggers as SQL Server does: a SQLite TEMP trigger copies the rows
	/// it writes into the temp tables inserted and deleted, each trigger then runs like a procedure, and an error undoes
	/// the write. Writes made by a trigger fire no triggers (nested and recursive triggers off); a trigger that inserts
	/// rows changes SCOPE_IDENTITY().</summary>
	List<Res> Fire(string tbl, string ev, List<Proc> trigs, string sql) {
		var cols = db.Run($"PRAGMA table_info({Tr.Q(tbl)})").Select(r => Tr.Q((string)r[1])).ToList();
		string Copy(string into, string row) => $"INSERT INTO {into} SELECT {string.Join(", ", cols.Select(c => row + "." + c))};";
		db.Run("SAVEPOINT standin_trigger");
		try {
			foreach (var n in new[] { "inserted", "deleted" }) db.Run($"CREATE TEMP TABLE {n} AS SELECT * FROM main.{Tr.Q(tbl)} WHERE 0");
			db.Run($"CREATE TEMP TRIGGER standin_capture AFTER {ev} ON {Tr.Q(tbl)} BEGIN {(ev == "DELETE" ? "" : Copy("inserted", "NEW"))} {(ev == "INSERT" ? "" : Copy("deleted", "OLD"))} END");
			List<Res> res;
			try { res = Query(sql); } finally { db.Run("DROP TRIGGER temp.standin_capture"); }
			RowCount = res[^1].Changes;
			firing = true;
			try { foreach (var p in trigs) CallProc(p, new List<Arg>()); } finally { firing = false; }
			db.Run("DROP TABLE temp.inserted");
			db.Run("DROP TABLE temp.deleted");
			db.Run("RELEASE standin_trigger");
			return res;
		} catch {
			db.Run("ROLLBACK TO standin_trigger");
			db.Run("RELEASE standin_trigger");
			throw;
		}
	}

	/// <summary>COLMETADATA and ROWs with the SQL Server type of each column: hint from the SELECT text, the
	/// catalogue type of the column it comes from, or a type inferred from the values.</summary>
	void Emit(Res r, SelInfo info) {
		bool use = info != null && info.Names.Length == r.N;
		var types = new ColType[r.N];
		var names = new string[r.N];
		for (int c = 0; c < r.N; c++) {
			var ct = use ? ColType.FromSql(info.Hints[c]) : null;
			if (ct == null && r.Tabs[c] != null && r.Origs[c] != null) ct = ColType.FromSql(db.ColumnType(r.Tabs[c], r.Origs[c]));
			if (ct == null && r.Decls[c] != null && !(r.Decls[c] is "INTEGER" or "REAL" or "TEXT" or "BLOB")) ct = ColType.FromSql(r.Decls[c]);
			if (ct == null && use && ColType.FromSql(info.Weak[c]) is ColType weak && Fits(weak, r.Rows, c)) ct = weak;
			ct ??= ColType.Infer(r.Rows, c);
			if (ct.T is 0xE7 or 0xA5 && !ct.Plp)
				foreach (var row in r.Rows)
					if (row[c] != null && (ct.T == 0xE7 ? Conv.Str(row[c]).Length * 2 : Conv.Bytes(row[c]).Length) > ct.Len) { ct = ct.AsMax(); break; }
			types[c] = ct;
			names[c] = use && info.Names[c] != null ? info.Names[c] : r.Names[c] ?? "";
			if (names[c].Length > 128) names[c] = "";
		}
		w.U8(0x81);
		w.U16(r.N);
		for (int c = 0; c < r.N; c++) { w.I32(0); w.U16(0x0009); types[c].WriteInfo(w); w.BVar(names[c]); }
		foreach (var row in r.Rows) {
			w.U8(0xD1);
			for (int c = 0; c < r.N; c++) types[c].WriteValue(w, row[c]);
		}
	}

	static bool Fits(ColType ct, List<object[]> rows, int c) {
		var b = new Buf();
		try { foreach (var row in rows) ct.WriteValue(b, row[c]); return true; } catch (Exception) { return false; }
	}

	void RunSet(List<Tok> t) {
		if (t.Count >= 3 && t[1].K == TK.Var) {
			if (!t[2].Sym("=")) throw new SqlErr(102, $"Incorrect syntax near '{t[2].T}'.");
			Assign(t[1].T.Substring(1), Eval(t.GetRange(3, t.Count - 3)));
			return;
		}
		bool on = t.Count > 2 && t[^1].Is("ON");
		switch (t.Count > 1 ? t[1].Up : "") {
			case "NOCOUNT": NoCount = on; break;
			case "FMTONLY": s.FmtOnly = on; break;
			// ANSI_NULLS, QUOTED_IDENTIFIER, TRANSACTION ISOLATION LEVEL, IDENTITY_INSERT, XACT_ABORT…: ignored
		}
	}

	void Declare(List<Tok> t) {
		foreach (var e in Tr.Split(t, 1, t.Count)) {
			if (e.Count < 2 || e[0].K != TK.Var) throw new SqlErr(102, "Incorrect syntax near 'DECLARE'.");
			string n = e[0].T.Substring(1);
			int j = e[1].Is("AS") ? 2 : 1;
			if (e[j].Is("TABLE") || e[j].Is("CURSOR")) throw new SqlErr(156, "Table variables and cursors are not supported by the stand-in.");
			VT[n] = Tr.TypeText(e, ref j);
			V[n] = null;
			if (j < e.Count && e[j].Sym("=")) Assign(n, Eval(e.GetRange(j + 1, e.Count - j - 1)));
		}
	}

	void SelectAssign(List<Tok> t) {
		var items = Tr.SelectItems(t, 0, out int start, out int end);
		var q = t.GetRange(0, start);
		var names = new List<string>();
		foreach (var (a, b) in items) {
			if (!(b - a >= 2 && t[a].K == TK.Var && t[a + 1].Sym("=")))
				throw new SqlErr(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
			if (names.Count > 0) q.Add(Tok.S(","));
			names.Add(t[a].T.Substring(1));
			q.AddRange(t.GetRange(a + 2, b - a - 2));
		}
		q.AddRange(t.GetRange(end, t.Count - end));
		var r = Query(Tr.ToSql(q, this))[^1];
		RowCount = r.Rows.Count;
		if (r.Rows.Count > 0) for (int k = 0; k < names.Count; k++) Assign(names[k], r.Rows[^1][k]);
	}

	void Raise(List<Tok> t) {
		var a = Tr.Split(t, 2, Tr.Close(t, 1));
		string msg = Conv.Str(Eval(a[0])) ?? "";
		int sev = a.Count > 1 ? (int)Conv.Long(Eval(a[1])) : 16;
		// The state argument is never used, and the message goes out with state 1. Each later
		// argument replaces the next % specifier with its plain text, whatever the width or type.
		// SQL Server instead formats them printf-style, so %5d is padded there but not here.
		for (int k = 3; k < a.Count; k++) msg = new Regex("%[-+ 0#]*[0-9]*[sdiuxX]").Replace(msg, Conv.Str(Eval(a[k])) ?? "(null)", 1);
		if (sev <= 10) { w.Message(0xAB, 50000, sev, msg, ProcName ?? "", 1); return; }
		// Severities above 18 are lowered to 18 in this stub. SQL Server needs WITH LOG for
		// severities 19 to 25 and ends the connection from 20 upward.
		throw new SqlErr(50000, msg, Math.Min(sev, 18));
	}

	void ExecStmt(List<Tok> t) {
		int i = 1;
		string ret = null;
		if (i + 1 < t.Count && t[i].K == TK.Var && t[i + 1].Sym("=")) { ret = t[i].T.Substring(1); i += 2; }
		string name = t[i++].T;
		while (i + 1 < t.Count && t[i].Sym(".")) { name = t[i + 1].T; i += 2; }
		var args = new List<Arg>();
		foreach (var e in Tr.Split(t, i, t.Count)) {
			var a = new Arg();
			int k = 0, end = e.Count;
			if (e.Count > 2 && e[0].K == TK.Var && e[1].Sym("=")) { a.Name = e[0].T.Substring(1); k = 2; }
			if (e[^1].Is("OUTPUT") || e[^1].Is("OUT")) { a.Output = true; end--; }
			var val = e.GetRange(k, end - k);
			if (val.Count == 1 && val[0].Is("DEFAULT")) a.IsDefault = true;
			else if (val.Count == 1 && val[0].K == TK.Var) {
				a.CallerVar = val[0].T.Substring(1);
				if (!V.TryGetValue(a.CallerVar, out a.Value)) throw new SqlErr(137, $"Must declare the scalar variable \"{val[0].T}\".");
			} else a.Value = Eval(val);
			args.Add(a);
		}
		var p = db.FindProc(name) ?? throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
		var (code, outs) = CallProc(p, args);
		foreach (var a in args) if (a.Output && a.CallerVar != null) Assign(a.CallerVar, outs.GetValueOrDefault(a.Param.Name));
		if (ret != null) Assign(ret, (long)code);
		w.U8(0x79);
		w.I32(code);
		w.Done(0xFE, 0, 0, 0);
	}

	/// <summary>Runs a stored procedure with its own variables; returns the RETURN status and the final variables.</summary>
	(int, Dictionary<string, object>) CallProc(Proc p, List<Arg> args) {
		for (int k = 0; k < args.Count; k++) {
			var a = args[k];
			a.Param = a.Name != null ? p.Params.FirstOrDefault(x => x.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)) : k < p.Params.Count ? p.Params[k] : null;
			if (a.Param == null)
				throw new SqlErr(8145, a.Name != null ? $"@{a.Name} is not a parameter for procedure {p.Name}." : $"Procedure or function {p.Name} has too many arguments specified.");
		}
		var nv = Vars();
		var nt = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		foreach (var pp in p.Params) {
			var a = args.FirstOrDefault(x => x.Param == pp);
			nt[pp.Name] = pp.Type;
			if (a != null && !a.IsDefault) nv[pp.Name] = Conv.Coerce(pp.Type, a.Value);
			else if (pp.Default != null) nv[pp.Name] = Conv.Coerce(pp.Type, Eval(pp.Default));
			else throw new SqlErr(201, $"Procedure or function '{p.Name}' expects parameter '@{pp.Name}', which was not supplied.");
		}
		var saved = (V, VT, ProcName, procNoCount, returned, status);
		bool noCount = NoCount;
		(V, VT, ProcName, returned, status) = (nv, nt, p.Name, false, 0);
		depth++;
		procNoCount = noCount;
		try {
			RunNodes(p.Body);
			return (status, V);
		} finally {
			depth--;
			(V, VT, ProcName, procNoCount, returned, status) = saved;
		}
	}

	void RunDynamic(string sql, string decl, IEnumerable<Arg> args) {
		V = Vars();
		VT = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		if (decl != null) {
			var d = Lexer.Lex(decl);
			foreach (var e in Tr.Split(d, 0, d.Count)) {
				if (e.Count < 2 || e[0].K != TK.Var) continue;
				int j = e[1].Is("AS") ? 2 : 1;
				string n = e[0].T.Substring(1);
				VT[n] = Tr.TypeText(e, ref j);
				V[n] = null;
			}
		}
		foreach (var a in args) if (a.Name != null) V[a.Name] = a.Value;
		RunBatch(sql ?? "");
	}

	public void RunRpcs(byte[] data) {
		var r = new Rd(data);
		r.SkipHeaders();
		while (!r.End) {
			int nl = r.U16(), id = 0;
			string name = null;
			if (nl == 0xFFFF) id = r.U16(); else name = r.Ucs(nl);
			r.U16(); // option flags
			var ps = new List<Arg>();
			while (!r.End && r.B[r.P] != 0xFF && r.B[r.P] != 0xFE) {
				var a = new Arg { RpcName = r.Ucs(r.U8()), Ordinal = ps.Count };
				a.Output = (r.U8() & 1) != 0;
				(a.Type, a.Value) = ColType.ReadParam(r);
				a.Name = a.RpcName.Length > 1 ? a.RpcName.Substring(1) : null;
				ps.Add(a);
			}
			if (!r.End) r.U8(); // batch separator
			RunRpc(id, name, ps);
		}
	}

	void RunRpc(int id, string name, List<Arg> ps) {
		if (name != null)
			id = Tr.LastName(name).ToLowerInvariant() switch { "sp_executesql" => 10, "sp_prepare" => 11, "sp_execute" => 12, "sp_prepexec" => 13, "sp_unprepare" => 15, _ => 0 };
		string Sql(int k) => k < ps.Count ? Conv.Str(ps[k].Value) : null;
		var outs = new List<(Arg, object)>();
		IEnumerable<Arg> dyn = null;
		(depth, procNoCount, ProcName, returned, status) = (1, s.NoCount, null, false, 0);
		switch (id) {
			case 10: {
				bool decl = ps.Count > 1 && ps[1].Name == null;
				RunDynamic(Sql(0), decl ? Sql(1) : null, dyn = ps.Skip(decl ? 2 : 1));
				break;
			}
			case 11: case 13: {
				int h = s.NextHandle++;
				s.Prepared[h] = (Sql(2), Sql(1));
				outs.Add((ps[0], (long)h));
				if (id == 13) RunDynamic(Sql(2), Sql(1), dyn = ps.Skip(3));
				break;
			}
			case 12: {
				int h = (int)Conv.Long(ps[0].Value);
				if (!s.Prepared.TryGetValue(h, out var pr)) throw new SqlErr(8179, $"Could not find prepared statement with handle {h}.");
				RunDynamic(pr.sql, pr.decl, dyn = ps.Skip(1));
				break;
			}
			case 15: s.Prepared.Remove((int)Conv.Long(ps[0].Value)); break;
			case 0: {
				var p = db.FindProc(name) ?? throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
				depth = 0;
				var (code, pv) = CallProc(p, ps);
				status = code;
				foreach (var a in ps) if (a.Output) outs.Add((a, pv.GetValueOrDefault(a.Param.Name)));
				break;
			}
			default: throw new SqlErr(2812, $"Could not find stored procedure with id {id}.");
		}
		if (dyn != null) foreach (var a in dyn) if (a.Output && a.Name != null) outs.Add((a, V.GetValueOrDefault(a.Name)));
		w.U8(0x79);
		w.I32(status);
		foreach (var (a, v) in outs) {
			w.U8(0xAC); w.U16(a.Ordinal); w.BVar(a.RpcName); w.U8(1); w.I32(0); w.U16(0);
			a.Type.WriteInfo(w);
			a.Type.WriteValue(w, v);
		}
		w.Done(0xFE, 0, 0, 0);
		depth = 0;
	}

	/// <summary>Transaction manager request: 5 begin, 7 commit, 8 rollback (others just acknowledged).</summary>
	public void RunTm(byte[] data) {
		var r = new Rd(data);
		r.SkipHeaders();
		switch (r.U16()) {
			case 5: db.Begin(s.Id); w.EnvBytes(8, db.TxId, None); break;
			case 7: { var id = db.TxId; db.Commit(s.Id, true); w.EnvBytes(9, None, id); break; }
			case 8: { var id = db.TxId; db.Rollback(s.Id); w.EnvBytes(10, None, id); break; }
		}
		w.Done(0xFD, 0, 0, 0);
	}

	void Create(List<Tok> t) {
		switch (t.Count > 1 ? t[1].Up : "") {
			case "TABLE": CreateTable(Tr.StripDbo(t)); break;
			case "VIEW": RunSql(t); return;
			case "INDEX": case "UNIQUE": case "CLUSTERED": case "NONCLUSTERED": CreateIndex(Tr.StripDbo(t)); break;
			// These statements create nothing in this stub and only send a done token, whereas SQL
			// Server creates the schema, database, login, user, role or statistics.
			case "SCHEMA": case "DATABASE": case "LOGIN": case "USER": case "ROLE": case "STATISTICS": break;
			default: throw new SqlErr(156, $"CREATE {(t.Count > 1 ? t[1].T : "")} is not supported by the SQL Server stand-in.");
		}
		DoneNoCount();
	}

	static bool IsConstraint(Tok x) => x.Is("CONSTRAINT") || x.Is("PRIMARY") || x.Is("UNIQUE") || x.Is("FOREIGN") || x.Is("CHECK");

	/// <summary>Drops SQL Server storage options: CLUSTERED, WITH (…), ON [PRIMARY], NOT FOR REPLICATION, ….</summary>
	static List<Tok> Clean(List<Tok> e) {
		var o = new List<Tok>();
		for (int i = 0; i < e.Count; i++) {
			var x = e[i];
			if (x.Is("CLUSTERED") || x.Is("NONCLUSTERED") || x.Is("ROWGUIDCOL") || x.Is("SPARSE")) continue;
			if (x.Is("WITH") && i + 1 < e.Count && e[i + 1].Sym("(")) { i = Tr.Close(e, i + 1); continue; }
			if ((x.Is("ON") || x.Is("TEXTIMAGE_ON")) && i + 1 < e.Count && !e[i + 1].Is("DELETE") && !e[i + 1].Is("UPDATE")) { i++; continue; }
			if (x.Is("NOT") && i + 2 < e.Count && e[i + 1].Is("FOR") && e[i + 2].Is("REPLICATION")) { i += 2; continue; }
			o.Add(x);
		}
		return o;
	}

	/// <summary>A column definition in SQLite form: the affinity type, COLLATE NOCASE for text, IDENTITY as AUTOINCREMENT.</summary>
	string ColumnDef(List<Tok> e, out string name, out string type, out bool identity, out long seed, bool alter) {
		name = e[0].T;
		type = null;
		identity = false;
		seed = 1;
		if (e.Count > 1 && e[1].Is("AS")) return $"{Tr.Q(name)} AS ({Tr.ToSql(e.GetRange(2, e.Count - 2), this)})";
		int j = 1;
		type = Tr.TypeText(e, ref j);
		var rest = new List<Tok>();
		bool coll = false, dflt = false;
		for (; j < e.Count; j++) {
			if (e[j].Is("IDENTITY")) {
				identity = true;
				if (j + 1 < e.Count && e[j + 1].Sym("(")) {
					int c = Tr.Close(e, j + 1);
					var a = Tr.Split(e, j + 2, c);
					// Only the seed is read from IDENTITY(seed, increment). The increment is
					// ignored here, while SQL Server steps each new value by it.
					if (a.Count > 0) seed = long.Parse(string.Concat(a[0].Select(x => x.T)), Conv.Inv);
					j = c;
				}
				continue;
			}
			coll |= e[j].Is("COLLATE");
			dflt |= e[j].Is("DEFAULT");
			rest.Add(e[j]);
		}
		if (identity) return Tr.Q(name) + " INTEGER PRIMARY KEY AUTOINCREMENT";
		rest = Clean(rest);
		// When ALTER TABLE ADD has no DEFAULT, NOT NULL is removed and the new column allows nulls
		// in this stub. SQL Server keeps the NOT NULL and refuses the change if the table already
		// has rows.
		if (alter && !dflt)
			for (int k = rest.Count - 2; k >= 0; k--)
				if (rest[k].Is("NOT") && rest[k + 1].Is("NULL")) rest.RemoveRange(k, 2);
		return $"{Tr.Q(name)} {Tr.SqliteType(type)}{(Tr.NoCase(type) && !coll ? " COLLATE NOCASE" : "")} {Tr.ToSql(rest, this)}";
	}

	void CreateTable(List<Tok> t) {
		string name = t[2].T;
		if (name.StartsWith('#')) throw new SqlErr(156, "Temporary tables are not supported by the SQL Server stand-in.");
		if (t.Count < 4 || !t[3].Sym("(")) throw new SqlErr(102, $"Incorrect syntax near '{name}'.");
		var defs = new List<string>();
		var types = new List<(string, string)>();
		var cons = new List<List<Tok>>();
		string ident = null;
		long seed = 1;
		foreach (var e in Tr.Split(t, 4, Tr.Close(t, 3))) {
			if (IsConstraint(e[0])) { cons.Add(e); continue; }
			if (e[0].Is("INDEX")) continue;
			defs.Add(ColumnDef(e, out var cn, out var ty, out bool id, out long sd, false));
			if (ty != null) types.Add((cn, ty));
			if (id) (ident, seed) = (cn, sd);
		}
		foreach (var e in cons) {
			int k = e.FindIndex(x => x.Is("PRIMARY"));
			if (ident != null && k >= 0) {
				int op = e.FindIndex(k, x => x.Sym("("));
				var key = e.GetRange(op + 1, Tr.Close(e, op) - op - 1).Where(x => !x.Is("ASC") && !x.Is("DESC")).ToList();
				if (key.Count == 1 && key[0].T.Equals(ident, StringComparison.OrdinalIgnoreCase)) continue; // the IDENTITY column is the key already
			}
			defs.Add(Tr.ToSql(Clean(e), this));
		}
		Query($"CREATE TABLE {Tr.Q(name)} ({string.Join(", ", defs)})");
		db.DropColumns(name);
		foreach (var (c, ty) in types) db.SetColumn(name, c, ty);
		if (ident != null && seed != 1) db.Run("INSERT INTO sqlite_sequence (name, seq) VALUES (?, ?)", name, seed - 1);
	}

	/// <summary>CREATE [UNIQUE] [NON]CLUSTERED INDEX ix ON t (cols) [INCLUDE …] [WHERE …]; named t_ix in SQLite.</summary>
	void CreateIndex(List<Tok> t) {
		int i = 1;
		bool unique = false;
		for (; i < t.Count && !t[i].Is("INDEX"); i++) unique |= t[i].Is("UNIQUE");
		if (i + 4 >= t.Count || !t[i + 2].Is("ON")) throw new SqlErr(102, "Incorrect syntax near 'INDEX'.");
		string ix = t[i + 1].T, tb = t[i + 3].T;
		int open = i + 4, c = Tr.Close(t, open);
		string where = "";
		int wh = t.FindIndex(c, x => x.Is("WHERE"));
		if (wh > 0) {
			int end = wh + 1;
			while (end < t.Count && !t[end].Is("WITH") && !t[end].Is("ON")) end++;
			where = " WHERE " + Tr.ToSql(t.GetRange(wh + 1, end - wh - 1), this);
		}
		Query($"CREATE {(unique ? "UNIQUE " : "")}INDEX {Tr.Q(tb + "_" + ix)} ON {Tr.Q(tb)} ({Tr.ToSql(t.GetRange(open + 1, c - open - 1), this)}){where}");
	}

	void Alter(List<Tok> t0) {
		var t = Tr.StripDbo(t0);
		// ALTER DATABASE changes nothing in this stub, while SQL Server applies the options given.
		if (t.Count > 1 && t[1].Is("DATABASE")) { DoneNoCount(); return; }
		if (t.Count < 4 || !t[1].Is("TABLE")) throw new SqlErr(156, "Only ALTER TABLE is supported by the SQL Server stand-in.");
		string name = t[2].T;
		if (t[3].Is("ADD")) {
			foreach (var e in Tr.Split(t, 4, t.Count)) {
				if (IsConstraint(e[0]) || e[0].Is("DEFAULT")) continue; // SQLite cannot add constraints to a table
				string def = ColumnDef(e, out var cn, out var ty, out _, out _, true);
				Query($"ALTER TABLE {Tr.Q(name)} ADD COLUMN {def}");
				if (ty != null) db.SetColumn(name, cn, ty);
			}
		} else if (t[3].Is("DROP") && t.Count > 5 && t[4].Is("COLUMN")) {
			foreach (var e in Tr.Split(t, 5, t.Count)) {
				Query($"ALTER TABLE {Tr.Q(name)} DROP COLUMN {Tr.Q(e[0].T)}");
				db.DropColumns(name, e[0].T);
			}
		} else if (t[3].Is("ALTER") && t.Count > 6 && t[4].Is("COLUMN")) { int j = 6; db.SetColumn(name, t[5].T, Tr.TypeText(t, ref j)); }
		// other forms (WITH CHECK ADD CONSTRAINT, CHECK/NOCHECK CONSTRAINT, DROP CONSTRAINT) are ignored
		DoneNoCount();
	}

	void Drop(List<Tok> t0) {
		var t = Tr.StripDbo(t0);
		string kind = t.Count > 1 ? t[1].Up : "";
		int i = 2;
		bool ifExists = i + 1 < t.Count && t[i].Is("IF") && t[i + 1].Is("EXISTS");
		if (ifExists) i += 2;
		string ie = ifExists ? "IF EXISTS " : "";
		foreach (var e in Tr.Split(t, i, t.Count)) {
			string n = e[^1].T;
			switch (kind) {
				case "PROC": case "PROCEDURE":
					if (!db.DropProc(n) && !ifExists) throw new SqlErr(3701, $"Cannot drop the procedure '{n}', because it does not exist or you do not have permission.");
					break;
				case "TABLE": Query($"DROP TABLE {ie}{Tr.Q(n)}"); db.DropColumns(n); break;
				case "VIEW": Query($"DROP VIEW {ie}{Tr.Q(n)}"); break;
				case "INDEX": {
					int on = e.FindIndex(x => x.Is("ON"));
					Query($"DROP INDEX {ie}{Tr.Q(on > 0 ? e[on + 1].T + "_" + e[0].T : e[0].T + "_" + n)}");
					break;
				}
				default: throw new SqlErr(156, $"DROP {kind} is not supported by the SQL Server stand-in.");
			}
		}
		DoneNoCount();
	}
}
