// SQL side of the SQL Server stand-in: a T-SQL tokenizer, statement splitter and translator to SQLite, the
// shared SQLite database with its catalogue of T-SQL column types and stored procedures, and the executor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SQLitePCL;

namespace SqlServerStandIn;

/// <summary>
/// Turns T-SQL text into tokens, cuts it into statements, IF/ELSE and BEGIN…END blocks, rewrites
/// each statement for SQLite and runs it against one SQLite database. Side tables in that database
/// keep the T-SQL column types and the source text of procedures and triggers, which is parsed
/// again whenever the database is opened.
/// </summary>
enum TK { Word, QName, Str, Num, Hex, Var, SysVar, Sym, Raw }

sealed class Tok {
	public readonly TK K;
	public readonly string T;
	public Tok(TK k, string t) { K = k; T = t; }
	public bool Is(string w) => K == TK.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
	public bool Sym(string s) => K == TK.Sym && T == s;
	public bool IsName => K is TK.Word or TK.QName;
	public string Up => K == TK.Word ? T.ToUpperInvariant() : K == TK.Sym ? T : "";
	public string Emit(bool tsql) => K switch {
		TK.QName => tsql ? "[" + T.Replace("]", "]]") + "]" : "\"" + T.Replace("\"", "\"\"") + "\"",
		TK.Str => (tsql ? "N'" : "'") + T.Replace("'", "''") + "'",
		TK.Hex => tsql ? "0x" + T : "X'" + (T.Length % 2 == 1 ? "0" : "") + T + "'",
		_ => T,
	};
	public static Tok W(string w) => new(TK.Word, w);
	public static Tok S(string s) => new(TK.Sym, s);
}

static class Lexer {
	static bool IsId(char c) => char.IsLetterOrDigit(c) || c is '_' or '$' or '#' or '@';

	public static List<Tok> Lex(string s) {
		var r = new List<Tok>();
		int i = 0, n = s.Length;
		while (i < n) {
			char c = s[i];
			char d = i + 1 < n ? s[i + 1] : '\0';
			if (char.IsWhiteSpace(c)) { i++; continue; }
			if (c == '-' && d == '-') { while (i < n && s[i] != '\n') i++; continue; }
			if (c == '/' && d == '*') {
				int depth = 0;
				while (i < n) {
					if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
					else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { i += 2; if (--depth == 0) break; }
					else i++;
				}
				continue;
			}
			if (c == '\'' || (c is 'N' or 'n' && d == '\'')) {
				i += c == '\'' ? 1 : 2;
				var sb = new StringBuilder();
				while (true) {
					if (i >= n) throw new SqlErr(105, "Unclosed quotation mark after the character string.");
					if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; } else { i++; break; } }
					else sb.Append(s[i++]);
				}
				r.Add(new Tok(TK.Str, sb.ToString()));
				continue;
			}
			if (c is '[' or '"') {
				char close = c == '[' ? ']' : '"';
				var sb = new StringBuilder();
				for (i++; ; i++) {
					if (i >= n) throw new SqlErr(105, "Unclosed quoted identifier.");
					if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i++; } else { i++; break; } }
					else sb.Append(s[i]);
				}
				r.Add(new Tok(TK.QName, sb.ToString()));
				continue;
			}
			int j = i + 1;
			if (c == '@') {
				bool sys = d == '@';
				if (sys) j++;
				while (j < n && IsId(s[j])) j++;
				r.Add(new Tok(sys ? TK.SysVar : TK.Var, s.Substring(i, j - i)));
			} else if (c == '0' && d is 'x' or 'X') {
				for (j = i + 2; j < n && Uri.IsHexDigit(s[j]); j++) { }
				r.Add(new Tok(TK.Hex, s.Substring(i + 2, j - i - 2)));
			} else if (char.IsDigit(c) || (c == '.' && char.IsDigit(d))) {
				while (j < n && (char.IsDigit(s[j]) || s[j] == '.')) j++;
				if (j + 1 < n && s[j] is 'e' or 'E' && (char.IsDigit(s[j + 1]) || (s[j + 1] is '+' or '-' && j + 2 < n && char.IsDigit(s[j + 2]))))
					for (j += 2; j < n && char.IsDigit(s[j]); j++) { }
				r.Add(new Tok(TK.Num, s.Substring(i, j - i)));
			} else if (char.IsLetter(c) || c is '_' or '#') {
				while (j < n && IsId(s[j])) j++;
				r.Add(new Tok(TK.Word, s.Substring(i, j - i)));
			} else {
				string two = s.Substring(i, Math.Min(2, n - i));
				bool pair = two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "||";
				if (pair) j++;
				r.Add(new Tok(TK.Sym, pair ? two : c.ToString()));
			}
			i = j;
		}
		return r;
	}
}

abstract class Node { }
sealed class Stmt : Node { public List<Tok> T; public bool ProcDef; }
sealed class Block : Node { public readonly List<Node> Body = new(); }
sealed class IfNode : Node { public List<Tok> Cond; public Node Then, Else; }

/// <summary>Splits T-SQL into statements (with or without semicolons), IF/ELSE and BEGIN…END blocks.</summary>
static class Parser {
	public static List<Node> Parse(List<Tok> t) {
		var r = new List<Node>();
		int i = 0;
		while (true) { Skip(t, ref i); if (i >= t.Count) return r; r.Add(One(t, ref i)); }
	}

	static void Skip(List<Tok> t, ref int i) { while (i < t.Count && t[i].Sym(";")) i++; }

	static Node One(List<Tok> t, ref int i) {
		var a = t[i];
		if (a.Is("BEGIN") && !(i + 1 < t.Count && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION") || t[i + 1].Is("DISTRIBUTED")))) {
			// TRY/CATCH blocks are rejected with error 156 here, while SQL Server runs them.
			if (i + 1 < t.Count && (t[i + 1].Is("TRY") || t[i + 1].Is("CATCH"))) throw new SqlErr(156, "BEGIN TRY/CATCH is not supported by the stand-in.");
			var b = new Block();
			for (i++; ; ) {
				Skip(t, ref i);
				if (i >= t.Count) throw new SqlErr(102, "Incorrect syntax: BEGIN without END.");
				if (t[i].Is("END")) { i++; return b; }
				b.Body.Add(One(t, ref i));
			}
		}
		if (a.Is("IF")) {
			int s = ++i;
			i = Scan(t, i, "IF");
			if (i >= t.Count) throw new SqlErr(102, "Incorrect syntax near 'IF'.");
			var f = new IfNode { Cond = t.GetRange(s, i - s), Then = One(t, ref i) };
			int j = i;
			Skip(t, ref j);
			if (j < t.Count && t[j].Is("ELSE")) { i = j + 1; f.Else = One(t, ref i); }
			return f;
		}
		int st = i;
		if ((a.Is("CREATE") || a.Is("ALTER")) && i + 1 < t.Count) {
			int k = t[i + 1].Is("OR") ? i + 3 : i + 1;
			if (k < t.Count && (t[k].Is("PROC") || t[k].Is("PROCEDURE") || t[k].Is("TRIGGER"))) { i = t.Count; return new Stmt { T = t.GetRange(st, i - st), ProcDef = true }; }
		}
		i = Scan(t, i + 1, a.Up);
		return new Stmt { T = t.GetRange(st, i - st) };
	}

	/// <summary>The end of the statement (or IF condition) that started with keyword first.</summary>
	static int Scan(List<Tok> t, int i, string first) {
		int depth = 0, cases = 0;
		bool body = false, set = false;
		for (; i < t.Count; i++) {
			var x = t[i];
			if (x.Sym("(")) depth++;
			else if (x.Sym(")")) depth--;
			else if (depth == 0 && x.Sym(";")) return i;
			else if (x.Is("CASE")) cases++;
			else if (x.Is("END") && cases > 0) cases--;
			else if (depth == 0 && cases == 0 && x.K == TK.Word && Starts(t, i, first, ref body, ref set)) return i;
		}
		return i;
	}

	static bool Starts(List<Tok> t, int i, string first, ref bool body, ref bool set) {
		string p = i > 0 ? t[i - 1].Up : "";
		switch (t[i].Up) {
			case "VALUES": if (first == "INSERT") body = true; return false;
			case "SELECT":
				if (p is "(" or "UNION" or "ALL" or "EXCEPT" or "INTERSECT" or "AS") return false;
				if (first is "INSERT" or "WITH" && !body) { body = true; return false; }
				return true;
			case "INSERT": case "UPDATE": case "DELETE": case "MERGE":
				if (p is "ON" or "FOR" or "AFTER" or "OF" or "," or "GRANT") return false;
				if (first == "WITH" && !body) { body = true; return false; }
				return true;
			case "SET":
				if (first == "UPDATE" && !set) { set = true; return false; }
				return !(p is "DELETE" or "UPDATE" or "ON") && first != "ALTER";
			case "IF": return !(p is "TABLE" or "PROCEDURE" or "PROC" or "VIEW" or "INDEX" or "TRIGGER" or "FUNCTION");
			case "WITH":
				return i + 2 < t.Count && t[i + 1].IsName && !t[i + 1].Is("CHECK") && !t[i + 1].Is("NOCHECK") && (t[i + 2].Is("AS") || t[i + 2].Sym("("));
			case "DROP": return first != "ALTER";
			case "EXEC": case "EXECUTE": return first != "INSERT" && p != "GRANT";
			case "CREATE": case "ALTER": case "TRUNCATE": case "DECLARE": case "RETURN": case "BEGIN": case "END": case "ELSE":
			case "COMMIT": case "ROLLBACK": case "PRINT": case "RAISERROR": case "THROW": case "WHILE": case "USE": case "GO": case "GRANT":
				return true;
		}
		return false;
	}
}

sealed class SelInfo {
	public readonly string[] Names, Hints, Weak;
	public SelInfo(int n) { Names = new string[n]; Hints = new string[n]; Weak = new string[n]; }
}

/// <summary>T-SQL to SQLite translation on tokens.</summary>
static class Tr {
	static readonly HashSet<string> Stop = new(StringComparer.OrdinalIgnoreCase) { "FROM", "INTO", "WHERE", "GROUP", "ORDER", "UNION", "EXCEPT", "INTERSECT", "HAVING", "OPTION", "FOR" };
	static readonly HashSet<string> NotAlias = new(StringComparer.OrdinalIgnoreCase) { "END", "NULL", "NOCASE", "BINARY", "ASC", "DESC" };
	static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase) { "NOLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "NOWAIT", "TABLOCK", "TABLOCKX", "PAGLOCK", "XLOCK", "READUNCOMMITTED", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD", "INDEX", "FORCESEEK" };

	public static int Close(List<Tok> t, int open) {
		for (int i = open, d = 0; i < t.Count; i++)
			if (t[i].Sym("(")) d++;
			else if (t[i].Sym(")") && --d == 0) return i;
		throw new SqlErr(102, "Incorrect syntax: missing ')'.");
	}

	/// <summary>Splits t[s..e) at commas outside parentheses.</summary>
	public static List<List<Tok>> Split(List<Tok> t, int s, int e) {
		var r = new List<List<Tok>>();
		int d = 0, st = s;
		for (int i = s; i < e; i++)
			if (t[i].Sym("(")) d++;
			else if (t[i].Sym(")")) d--;
			else if (d == 0 && t[i].Sym(",")) { r.Add(t.GetRange(st, i - st)); st = i + 1; }
		if (e > st) r.Add(t.GetRange(st, e - st));
		return r;
	}

	public static List<Tok> StripDbo(List<Tok> t) {
		var o = new List<Tok>(t.Count);
		for (int i = 0; i < t.Count; i++) {
			if (t[i].IsName && t[i].T.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].Sym(".")) { i++; continue; }
			o.Add(t[i]);
		}
		return o;
	}

	public static string LastName(string n) => n.Split('.')[^1].Trim('[', ']', '"', ' ');
	public static string Q(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";
	public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

	public static string Emit(List<Tok> t, bool tsql = false) {
		var sb = new StringBuilder();
		for (int i = 0; i < t.Count; i++) {
			if (i > 0 && !t[i].Sym(".") && !t[i - 1].Sym(".")) sb.Append(' ');
			sb.Append(t[i].Emit(tsql));
		}
		return sb.ToString();
	}

	/// <summary>Reads a type name with its arguments ("nvarchar(max)", "decimal(18,4)") at t[i].</summary>
	public static string TypeText(List<Tok> t, ref int i) {
		string n = t[i++].T.ToLowerInvariant();
		if (n == "double" && i < t.Count && t[i].Is("PRECISION")) { i++; return "float"; }
		if (i < t.Count && t[i].Sym("(")) {
			int c = Close(t, i);
			n += "(" + string.Concat(t.GetRange(i + 1, c - i - 1).Select(x => x.T.ToLowerInvariant())) + ")";
			i = c + 1;
		}
		return n;
	}

	static string BaseType(string ty) { int p = ty.IndexOf('('); return p < 0 ? ty : ty.Substring(0, p); }

	/// <summary>The SQLite column type (affinity) for a T-SQL type.</summary>
	public static string SqliteType(string ty) => BaseType(ty) switch {
		"int" or "bigint" or "smallint" or "tinyint" or "bit" => "INTEGER",
		"float" or "real" or "decimal" or "numeric" or "money" or "smallmoney" => "REAL",
		"binary" or "varbinary" or "image" or "timestamp" or "rowversion" => "BLOB",
		_ => "TEXT",
	};
	public static bool NoCase(string ty) => BaseType(ty) is "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml" or "uniqueidentifier";

	/// <summary>The statement's select items: index range of each one, after SELECT [DISTINCT] [TOP n].</summary>
	public static List<(int s, int e)> SelectItems(List<Tok> t, int sel, out int start, out int end) {
		int i = sel + 1;
		if (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
		if (i + 1 < t.Count && t[i].Is("TOP")) {
			i = t[i + 1].Sym("(") ? Close(t, i + 1) + 1 : i + 2;
			if (i < t.Count && t[i].Is("PERCENT")) i++;
			if (i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Is("TIES")) i += 2;
		}
		start = i;
		var r = new List<(int, int)>();
		int d = 0, s = i;
		for (; i < t.Count; i++) {
			var x = t[i];
			if (x.Sym("(")) d++;
			else if (x.Sym(")")) { if (d == 0) break; d--; }
			else if (d == 0 && (x.Sym(";") || x.K == TK.Word && Stop.Contains(x.T))) break;
			else if (d == 0 && x.Sym(",")) { r.Add((s, i)); s = i + 1; }
		}
		if (i > s) r.Add((s, i));
		end = i;
		return r;
	}

	/// <summary>Names and type hints of the main SELECT's columns; rewrites "alias = expr" to "expr AS alias".</summary>
	public static SelInfo AnalyzeSelect(List<Tok> t, Db db) {
		int sel = -1;
		for (int i = 0, d = 0; i < t.Count && sel < 0; i++)
			if (t[i].Sym("(")) d++;
			else if (t[i].Sym(")")) d--;
			else if (d == 0 && t[i].Is("SELECT")) sel = i;
		if (sel < 0) return null;
		var items = SelectItems(t, sel, out _, out _);
		var info = new SelInfo(items.Count);
		for (int k = items.Count - 1; k >= 0; k--) {
			var (s, e) = items[k];
			if (e - s == 1 && t[s].Sym("*") || e - s >= 2 && t[e - 1].Sym("*") && t[e - 2].Sym(".")) return null;
			int xe = e;
			string name;
			if (e - s >= 3 && t[s].IsName && t[s + 1].Sym("=")) {
				name = t[s].T;
				var expr = t.GetRange(s + 2, e - s - 2);
				t.RemoveRange(s, e - s);
				t.InsertRange(s, expr.Append(Tok.W("AS")).Append(new Tok(TK.QName, name)));
				xe = s + expr.Count;
			} else if (e - s >= 2 && t[e - 2].Is("AS")) { name = t[e - 1].T; xe = e - 2; }
			else if (e - s >= 2 && (t[e - 1].K == TK.QName || t[e - 1].K == TK.Word && !NotAlias.Contains(t[e - 1].T))
				&& (t[e - 2].IsName || t[e - 2].K is TK.Num or TK.Str or TK.Var || t[e - 2].Sym(")")))
			{ name = t[e - 1].T; xe = e - 1; }
			else if (e - s == 1 && t[s].IsName) name = t[s].T;
			else if (e - s == 3 && t[s + 1].Sym(".") && t[s + 2].IsName) name = t[s + 2].T;
			else name = "";
			info.Names[k] = name;
			(info.Hints[k], info.Weak[k]) = Hint(t, s, xe, db);
		}
		return info;
	}

	static (string, string) Hint(List<Tok> t, int s, int e, Db db) {
		if (e <= s) return (null, null);
		var f = t[s];
		if (f.K == TK.SysVar) return (f.T.ToUpperInvariant() == "@@IDENTITY" ? "decimal(38,0)" : "int", null);
		if (e - s == 1 && f.K == TK.Num) return (null, f.T.Contains('.') || f.T.Contains('e') || f.T.Length > 9 ? null : "int");
		if (e - s == 1 && f.K == TK.Str) return (null, "nvarchar(4000)");
		if (e - s == 1 && f.IsName) return (null, db.TypeByName(f.T));
		if (e - s == 3 && t[s + 1].Sym(".") && t[s + 2].IsName) return (null, db.TypeByName(t[s + 2].T));
		if (f.Sym("(") && e - s > 2 && t[s + 1].Is("SELECT") && Close(t, s) == e - 1) {
			var inner = SelectItems(t, s + 1, out _, out _);
			return inner.Count == 1 ? Hint(t, inner[0].s, inner[0].e, db) : (null, null);
		}
		if (f.K != TK.Word || e - s < 3 || !t[s + 1].Sym("(") || Close(t, s + 1) != e - 1) return (null, DecimalOf(t, s, e, db));
		switch (f.Up) {
			case "COUNT": case "LEN": case "CHARINDEX": case "DATALENGTH": case "DATEDIFF": case "YEAR": case "MONTH": case "DAY": return ("int", null);
			case "COUNT_BIG": return ("bigint", null);
			case "SCOPE_IDENTITY": case "IDENT_CURRENT": return ("decimal(38,0)", null);
			case "GETDATE": case "GETUTCDATE": case "DATEADD": case "CURRENT_TIMESTAMP": return ("datetime", null);
			case "SYSDATETIME": return ("datetime2", null);
			case "NEWID": return ("uniqueidentifier", null);
			case "CONVERT": { int j = s + 2; return (TypeText(t, ref j), null); }
			case "CAST":
				for (int i = s + 2, d = 0; i < e - 1; i++)
					if (t[i].Sym("(")) d++;
					else if (t[i].Sym(")")) d--;
					else if (d == 0 && t[i].Is("AS")) { int j = i + 1; return (TypeText(t, ref j), null); }
				return (null, null);
			case "MAX": case "MIN": case "SUM": case "ISNULL": case "COALESCE": {
				int j = s + 2;
				string ty = null;
				if (j + 1 < e && t[j].IsName && (t[j + 1].Sym(",") || t[j + 1].Sym(")"))) ty = db.TypeByName(t[j].T);
				else if (j + 3 < e && t[j + 1].Sym(".") && t[j + 2].IsName && (t[j + 3].Sym(",") || t[j + 3].Sym(")"))) ty = db.TypeByName(t[j + 2].T);
				return (null, f.Up == "SUM" && ty is "smallint" or "tinyint" ? "int" : ty);
			}
		}
		return (null, null);
	}

	/// <summary>decimal(38,s) for an expression over decimal/money columns (applied only when every value fits).</summary>
	static string DecimalOf(List<Tok> t, int s, int e, Db db) {
		int scale = -1;
		for (int k = s; k < e; k++)
			if (t[k].IsName && !(k + 1 < e && t[k + 1].Sym("(")) && ColType.FromSql(db.TypeByName(t[k].T)) is { T: 0x6A } ct) scale = Math.Max(scale, ct.Scale);
		return scale < 0 ? null : $"decimal(38,{scale})";
	}

	public static string ToSql(List<Tok> t, Exec x) {
		var c = new List<Tok>(t);
		TopPass(c);
		return Emit(Xlate(c, x));
	}

	/// <summary>SELECT [DISTINCT] TOP n … → SELECT … LIMIT n (at the end of that SELECT's scope).</summary>
	static void TopPass(List<Tok> t) {
		for (int i = 1; i < t.Count; i++) {
			if (!t[i].Is("TOP") || !(t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT") || t[i - 1].Is("ALL")) || i + 1 >= t.Count) continue;
			int j = i + 1;
			List<Tok> n;
			if (t[j].Sym("(")) { int c = Close(t, j); n = t.GetRange(j, c - j + 1); j = c + 1; }
			else n = new List<Tok> { t[j++] };
			// PERCENT and WITH TIES are dropped, so TOP 10 PERCENT becomes LIMIT 10 rows and rows
			// tied with the last one are cut off, unlike SQL Server.
			if (j < t.Count && t[j].Is("PERCENT")) j++;
			if (j + 1 < t.Count && t[j].Is("WITH") && t[j + 1].Is("TIES")) j += 2;
			t.RemoveRange(i, j - i);
			int k = i;
			for (int d = 0; k < t.Count; k++)
				if (t[k].Sym("(")) d++;
				else if (t[k].Sym(")")) { if (d == 0) break; d--; }
				else if (d == 0 && (t[k].Is("UNION") || t[k].Is("EXCEPT") || t[k].Is("INTERSECT") || t[k].Sym(";"))) break;
			n.Insert(0, Tok.W("LIMIT"));
			t.InsertRange(k, n);
		}
	}

	static List<Tok> Xlate(List<Tok> t, Exec x) {
		var o = new List<Tok>(t.Count);
		for (int i = 0; i < t.Count; i++) {
			var a = t[i];
			var nx = i + 1 < t.Count ? t[i + 1] : null;
			if (a.IsName && a.T.Equals("dbo", StringComparison.OrdinalIgnoreCase) && nx != null && nx.Sym(".")) { i++; continue; }
			if (a.K == TK.SysVar) { o.Add(x.SysVar(a.T)); continue; }
			// Only a + next to a string literal becomes ||. Two string columns joined with + stay
			// +, which SQLite evaluates as numeric addition, whereas SQL Server concatenates them.
			if (a.Sym("+") && (o.Count > 0 && o[^1].K == TK.Str || nx?.K == TK.Str)) { o.Add(Tok.S("||")); continue; }
			if (a.K != TK.Word) { o.Add(a); continue; }
			// Locking and index hints are removed, so NOLOCK, UPDLOCK, INDEX and the like change
			// nothing here, while SQL Server acts on them.
			if (Hints.Contains(a.T) && o.Count > 0 && o[^1].Sym("(") && nx != null && nx.Sym(")")) {
				o.RemoveAt(o.Count - 1);
				if (o.Count > 0 && o[^1].Is("WITH")) o.RemoveAt(o.Count - 1);
				i++;
				continue;
			}
			bool call = nx != null && nx.Sym("(");
			switch (a.Up) {
				case "ISNULL" when call: o.Add(Tok.W("ifnull")); continue;
				case "SUBSTRING" when call: o.Add(Tok.W("substr")); continue;
				case "LEFT" when call: o.Add(Tok.W("tsql_left")); continue;
				case "RIGHT" when call: o.Add(Tok.W("tsql_right")); continue;
				case "CURRENT_TIMESTAMP": o.Add(new Tok(TK.Raw, "getdate()")); continue;
				case "SCOPE_IDENTITY" when call: o.Add(new Tok(TK.Raw, "last_insert_rowid()")); i = Close(t, i + 1); continue;
				case "OBJECT_ID" when call: {
					int c = Close(t, i + 1);
					string n = Lit(t[i + 2].K == TK.Str ? LastName(t[i + 2].T) : "");
					// OBJECT_ID gives 1 when anything listed in sqlite_master, or a stored
					// procedure, has the last part of the quoted name, and NULL otherwise. SQL
					// Server returns the object's id number instead.
					o.Add(new Tok(TK.Raw, $"(SELECT 1 WHERE EXISTS (SELECT 1 FROM sqlite_master WHERE name = {n} COLLATE NOCASE) OR EXISTS (SELECT 1 FROM __standin_procs WHERE name = {n}))"));
					i = c;
					continue;
				}
				case "DATEADD" or "DATEDIFF" when call && i + 2 < t.Count && t[i + 2].K == TK.Word:
					o.Add(a); o.Add(nx); o.Add(new Tok(TK.Str, t[i + 2].T.ToLowerInvariant()));
					i += 2;
					continue;
				case "WITH" when call && i + 2 < t.Count && Hints.Contains(t[i + 2].T): i = Close(t, i + 1); continue;
				case "COLLATE" when nx != null:
					o.Add(a);
					o.Add(Tok.W(nx.T.Contains("_CS", StringComparison.OrdinalIgnoreCase) || nx.T.Contains("BIN", StringComparison.OrdinalIgnoreCase) ? "BINARY" : "NOCASE"));
					i++;
					continue;
				case "CAST" when call: {
					int c = Close(t, i + 1), asAt = -1;
					for (int k = i + 2, d = 0; k < c; k++)
						if (t[k].Sym("(")) d++;
						else if (t[k].Sym(")")) d--;
						else if (d == 0 && t[k].Is("AS")) asAt = k;
					if (asAt < 0) break;
					int j = asAt + 1;
					o.AddRange(CastTo(Xlate(t.GetRange(i + 2, asAt - i - 2), x), TypeText(t, ref j)));
					i = c;
					continue;
				}
				case "CONVERT" when call: {
					int c = Close(t, i + 1), j = 0;
					var args = Split(t, i + 2, c);
					if (args.Count < 2) break;
					o.AddRange(CastTo(Xlate(args[1], x), TypeText(args[0], ref j)));
					i = c;
					continue;
				}
			}
			o.Add(a);
		}
		return o;
	}

	static IEnumerable<Tok> CastTo(List<Tok> e, string ty) {
		string fn = BaseType(ty) switch {
			"datetime" or "smalldatetime" or "datetime2" => "tsql_datetime",
			"date" => "tsql_date",
			"bit" => "tsql_bit",
			"uniqueidentifier" => "upper",
			_ => null,
		};
		if (fn != null) return new[] { Tok.W(fn), Tok.S("(") }.Concat(e).Append(Tok.S(")"));
		// Casts to decimal, numeric and money go to REAL, a binary floating-point type, so values
		// lose the exact decimal arithmetic SQL Server gives those types.
		return new[] { Tok.W("CAST"), Tok.S("(") }.Concat(e).Concat(new[] { Tok.W("AS"), Tok.W(SqliteType(ty)), Tok.S(")") });
	}
}

sealed class PParam { public string Name, Type; public List<Tok> Default; public bool Output; }

sealed class Proc {
	public string Name;
	public bool Replace;
	public readonly List<PParam> Params = new();
	public List<Node> Body;
	/// <summary>For a trigger: its table and the writes that fire it (INSERT, UPDATE, DELETE).</summary>
	public string Table;
	public readonly HashSet<string> Events = new();

	/// <summary>CREATE|ALTER [OR ALTER] PROC[EDURE] name [(] @p type [= default] [OUTPUT], … [)] [WITH …] AS body,
	/// or CREATE|ALTER [OR ALTER] TRIGGER name ON table AFTER|FOR INSERT, UPDATE, DELETE AS body</summary>
	public static Proc Parse(List<Tok> t0) {
		var t = Tr.StripDbo(t0);
		int i = 1;
		var p = new Proc { Replace = t[0].Is("ALTER") };
		if (t[i].Is("OR")) { p.Replace = true; i += 2; }
		i++;
		p.Name = t[i++].T;
		if (i + 1 < t.Count && t[i].Is("ON")) p.Table = t[i + 1].T;
		if (i + 1 < t.Count && t[i].Sym(";")) i += 2;
		bool paren = i < t.Count && t[i].Sym("(");
		if (paren) i++;
		while (i < t.Count && t[i].K == TK.Var) {
			var pp = new PParam { Name = t[i++].T.Substring(1) };
			if (t[i].Is("AS")) i++;
			pp.Type = Tr.TypeText(t, ref i);
			if (i < t.Count && t[i].Is("VARYING")) i++;
			if (i < t.Count && t[i].Sym("=")) {
				int s = ++i;
				while (i < t.Count && !t[i].Sym(",") && !t[i].Sym(")") && !t[i].Is("OUTPUT") && !t[i].Is("OUT") && !t[i].Is("READONLY") && !t[i].Is("AS")) i++;
				pp.Default = t.GetRange(s, i - s);
			}
			for (; i < t.Count && (t[i].Is("OUTPUT") || t[i].Is("OUT") || t[i].Is("READONLY")); i++) pp.Output |= !t[i].Is("READONLY");
			p.Params.Add(pp);
			if (i < t.Count && t[i].Sym(",")) i++;
		}
		if (paren && i < t.Count && t[i].Sym(")")) i++;
		for (; i < t.Count && !t[i].Is("AS"); i++) {
			// INSTEAD OF triggers are refused here, while SQL Server supports them.
			if (t[i].Is("INSTEAD")) throw new SqlErr(156, "INSTEAD OF triggers are not supported by the SQL Server stand-in.");
			if (p.Table != null && t[i].Up is "INSERT" or "UPDATE" or "DELETE") p.Events.Add(t[i].Up);
		}
		if (i >= t.Count) throw new SqlErr(156, $"Incorrect syntax: no AS in procedure '{p.Name}'.");
		p.Body = Parser.Parse(t.GetRange(i + 1, t.Count - i - 1));
		return p;
	}
}

/// <summary>The one SQLite database shared by all connections, with the T-SQL column types and stored procedures.</summary>
sealed class Db {
	public readonly object Lock = new();
	public readonly sqlite3 H;
	readonly Dictionary<string, Dictionary<string, string>> cols = new(StringComparer.OrdinalIgnoreCase);
	readonly Dictionary<string, Proc> procs = new(StringComparer.OrdinalIgnoreCase);
	public int TxOwner, TxDepth;
	long txSeq;

	public Db(string path) {
		Batteries_V2.Init();
		if (raw.sqlite3_open_v2(path, out H, raw.SQLITE_OPEN_READWRITE | raw.SQLITE_OPEN_CREATE, null) != raw.SQLITE_OK)
			throw new Exception("cannot open " + path + ": " + raw.sqlite3_errmsg(H).utf8_to_string());
		Fns.Register(H);
		Run("PRAGMA foreign_keys = ON");
		Run("CREATE TABLE IF NOT EXISTS __standin_columns (tbl TEXT, col TEXT, type TEXT, PRIMARY KEY (tbl, col))");
		Run("CREATE TABLE IF NOT EXISTS __standin_procs (name TEXT PRIMARY KEY COLLATE NOCASE, src TEXT)");
		foreach (var r in Run("SELECT tbl, col, type FROM __standin_columns")) Table((string)r[0])[(string)r[1]] = (string)r[2];
		foreach (var r in Run("SELECT src FROM __standin_procs")) { var p = Proc.Parse(Lexer.Lex((string)r[0])); procs[p.Name] = p; }
	}

	public void Close() { lock (Lock) raw.sqlite3_close_v2(H); }

	/// <summary>Runs internal SQL with positional parameters and returns the rows.</summary>
	public List<object[]> Run(string sql, params object[] args) {
		var rows = new List<object[]>();
		if (raw.sqlite3_prepare_v2(H, sql, out sqlite3_stmt st) != raw.SQLITE_OK) throw Error();
		try {
			for (int i = 0; i < args.Length; i++) Bind(st, i + 1, args[i]);
			int rc;
			while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW) rows.Add(Row(st));
			if (rc != raw.SQLITE_DONE) throw Error();
		} finally { raw.sqlite3_finalize(st); }
		return rows;
	}

	public static void Bind(sqlite3_stmt st, int i, object v) {
		switch (v) {
			case null: raw.sqlite3_bind_null(st, i); break;
			case long l: raw.sqlite3_bind_int64(st, i, l); break;
			case double d: raw.sqlite3_bind_double(st, i, d); break;
			case byte[] b: raw.sqlite3_bind_blob(st, i, b); break;
			default: raw.sqlite3_bind_text(st, i, Conv.Str(v)); break;
		}
	}

	public static object[] Row(sqlite3_stmt st) {
		var r = new object[raw.sqlite3_column_count(st)];
		for (int i = 0; i < r.Length; i++)
			r[i] = raw.sqlite3_column_type(st, i) switch {
				raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, i),
				raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, i),
				raw.SQLITE_TEXT => raw.sqlite3_column_text(st, i).utf8_to_string(),
				raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, i).ToArray(),
				_ => null,
			};
		return r;
	}

	/// <summary>The last SQLite error as a SQL Server error number and message.</summary>
	public SqlErr Error() {
		string m = raw.sqlite3_errmsg(H).utf8_to_string();
		string Arg(string prefix) => m.Substring(m.IndexOf(prefix, StringComparison.Ordinal) + prefix.Length).Trim();
		if (m.Contains("no such table: ")) return new SqlErr(208, $"Invalid object name '{Arg("no such table: ")}'.");
		if (m.Contains("no such column: ")) return new SqlErr(207, $"Invalid column name '{Arg("no such column: ")}'.");
		if (m.Contains("no such function: ")) return new SqlErr(195, $"'{Arg("no such function: ")}' is not a recognized built-in function name.");
		// Primary key violations and unique index violations both report 2627 here, while SQL
		// Server gives 2601 for a duplicate in a unique index.
		if (m.Contains("UNIQUE constraint failed")) return new SqlErr(2627, $"Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key ({Arg("failed:")}).");
		if (m.Contains("NOT NULL constraint failed")) return new SqlErr(515, $"Cannot insert the value NULL into column '{Arg("failed:")}'; column does not allow nulls.");
		if (m.Contains("FOREIGN KEY constraint failed")) return new SqlErr(547, "The statement conflicted with a FOREIGN KEY constraint.");
		if (m.Contains("CHECK constraint failed")) return new SqlErr(547, $"The statement conflicted with the CHECK constraint ({Arg("failed:")}).");
		if (m.Contains("already exists")) return new SqlErr(2714, $"There is already an object with that name in the database ({m}).");
		if (m.Contains("syntax error") || m.Contains("incomplete input")) return new SqlErr(102, $"Incorrect syntax ({m}).");
		return new SqlErr(50000, "SQLite: " + m);
	}

	Dictionary<string, string> Table(string t) {
		if (!cols.TryGetValue(t, out var m)) cols[t] = m = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		return m;
	}

	public void SetColumn(string tbl, string col, string type) {
		Table(tbl)[col] = type;
		Run("INSERT OR REPLACE INTO __standin_columns VALUES (?, ?, ?)", tbl, col, type);
	}

	public void DropColumns(string tbl, string col = null) {
		if (col == null) cols.Remove(tbl); else Table(tbl).Remove(col);
		Run("DELETE FROM __standin_columns WHERE tbl = ? COLLATE NOCASE AND (? IS NULL OR col = ? COLLATE NOCASE)", tbl, col, col);
	}

	public string ColumnType(string tbl, string col) => cols.TryGetValue(tbl, out var m) && m.TryGetValue(col, out var ty) ? ty : null;

	/// <summary>The T-SQL type of a column name when every table that has it agrees on it.</summary>
	public string TypeByName(string col) {
		string r = null;
		foreach (var m in cols.Values)
			if (m.TryGetValue(col, out var ty)) { if (r == null) r = ty; else if (r != ty) return null; }
		return r;
	}

	public Proc FindProc(string name) => procs.TryGetValue(Tr.LastName(name), out var p) && p.Table == null ? p : null;

	public List<Proc> Triggers(string tbl, string ev) =>
		procs.Values.Where(p => p.Table != null && p.Table.Equals(tbl, StringComparison.OrdinalIgnoreCase) && p.Events.Contains(ev)).ToList();

	public void AddProc(Proc p, string src) {
		if (!p.Replace && procs.ContainsKey(p.Name)) throw new SqlErr(2714, $"There is already an object named '{p.Name}' in the database.");
		procs[p.Name] = p;
		Run("INSERT OR REPLACE INTO __standin_procs VALUES (?, ?)", p.Name, src);
	}

	public bool DropProc(string name) {
		Run("DELETE FROM __standin_procs WHERE name = ?", name);
		return procs.Remove(name);
	}

	/// <summary>Another session's open transaction holds the database: wait up to 5 s for it, then go on anyway.</summary>
	public void WaitTx(int sid) {
		// After five seconds the caller goes on, and its statements run inside the other session's
		// open SQLite transaction. That session's COMMIT or ROLLBACK then covers them too. SQL
		// Server keeps the sessions' transactions apart and waits on locks until the lock timeout.
		var until = DateTime.UtcNow.AddSeconds(5);
		while (TxOwner != 0 && TxOwner != sid) {
			var left = until - DateTime.UtcNow;
			if (left <= TimeSpan.Zero) {
				Console.Error.WriteLine($"stand-in: session {sid} waited 5 s for the transaction of session {TxOwner}; it runs inside that transaction");
				return;
			}
			System.Threading.Monitor.Wait(Lock, left);
		}
	}

	public byte[] TxId => BitConverter.GetBytes(txSeq);

	public bool Begin(int sid) {
		if (TxOwner == sid) { TxDepth++; return false; }
		// A second session's BEGIN TRAN fails at once with 1222 while another session holds a
		// transaction. In SQL Server, BEGIN TRAN takes no locks; only later conflicting lock
		// requests wait or time out.
		if (TxOwner != 0) throw new SqlErr(1222, "Lock request time out period exceeded (another connection holds a transaction).");
		Run("BEGIN");
		TxOwner = sid;
		TxDepth = 1;
		txSeq++;
		return true;
	}

	public bool Commit(int sid, bool all) {
		if (TxOwner != sid) throw new SqlErr(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
		if (!all && --TxDepth > 0) return false;
		Run("COMMIT");
		TxOwner = TxDepth = 0;
		System.Threading.Monitor.PulseAll(Lock);
		return true;
	}

	public void Rollback(int sid) {
		if (TxOwner != sid) throw new SqlErr(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
		Run("ROLLBACK");
		TxOwner = TxDepth = 0;
		System.Threading.Monitor.PulseAll(Lock);
	}

	public void EndSession(int sid) { lock (Lock) if (TxOwner == sid) Rollback(sid); }

	/// <summary>Runs a T-SQL script split into batches on lines that are just GO; stops at the first error.</summary>
	public bool RunScript(string text) {
		var s = new Session(this, null, 1);
		int n = 0;
		foreach (var batch in Regex.Split(text, @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase)) {
			n++;
			if (string.IsNullOrWhiteSpace(batch)) continue;
			s.Exec(x => x.RunBatch(batch), 0xFD);
			if (s.LastError == null) continue;
			Console.Error.WriteLine($"init: batch {n}: {s.LastError}\n{batch.Trim()}");
			return false;
		}
		return true;
	}
}

/// <summary>T-SQL functions that SQLite lacks, registered on the connection.</summary>
static class Fns {
	static void F(sqlite3 db, string name, int n, Func<object[], object> f) {
		raw.sqlite3_create_function(db, name, n, raw.SQLITE_UTF8, null, (ctx, ud, args) => {
			try {
				var a = new object[args.Length];
				for (int i = 0; i < a.Length; i++)
					a[i] = raw.sqlite3_value_type(args[i]) switch {
						raw.SQLITE_INTEGER => raw.sqlite3_value_int64(args[i]),
						raw.SQLITE_FLOAT => raw.sqlite3_value_double(args[i]),
						raw.SQLITE_TEXT => raw.sqlite3_value_text(args[i]).utf8_to_string(),
						raw.SQLITE_BLOB => raw.sqlite3_value_blob(args[i]).ToArray(),
						_ => null,
					};
				switch (a.Any(v => v == null) && n != 0 && name != "charindex" ? null : f(a)) {
					case null: raw.sqlite3_result_null(ctx); break;
					case long l: raw.sqlite3_result_int64(ctx, l); break;
					case int i: raw.sqlite3_result_int64(ctx, i); break;
					case double d: raw.sqlite3_result_double(ctx, d); break;
					case byte[] b: raw.sqlite3_result_blob(ctx, b); break;
					case object o: raw.sqlite3_result_text(ctx, Conv.Str(o)); break;
				}
			} catch (Exception e) { raw.sqlite3_result_error(ctx, e.Message); }
		});
	}

	/// <summary>
	/// Any text not listed is treated as day, where SQL Server raises an error for an unrecognised
	/// datepart.
	/// </summary>
	static string Part(object p) => Conv.Str(p).ToLowerInvariant() switch {
		"yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
		"wk" or "ww" or "week" => "week", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute", "ss" or "s" or "second" => "second",
		"ms" or "millisecond" => "millisecond", _ => "day",
	};

	static DateTime Trunc(DateTime d, string part) => part switch {
		"hour" => d.Date.AddHours(d.Hour), "minute" => d.Date.AddHours(d.Hour).AddMinutes(d.Minute),
		"second" => d.AddTicks(-(d.Ticks % TimeSpan.TicksPerSecond)), _ => d,
	};

	public static void Register(sqlite3 db) {
		F(db, "getdate", 0, a => Conv.Fmt(DateTime.Now));
		F(db, "getutcdate", 0, a => Conv.Fmt(DateTime.UtcNow));
		F(db, "sysdatetime", 0, a => Conv.Fmt(DateTime.Now));
		F(db, "newid", 0, a => Guid.NewGuid().ToString().ToUpperInvariant());
		F(db, "len", 1, a => (long)Conv.Str(a[0]).TrimEnd(' ').Length);
		// Strings count two bytes per character, as for nvarchar, even for varchar values. Every
		// other non-binary value counts 8, whereas SQL Server reports the type's storage size,
		// such as 4 for int.
		F(db, "datalength", 1, a => a[0] switch { byte[] b => (long)b.Length, string s => 2L * s.Length, _ => 8L });
		// A negative length is clamped to zero and gives an empty string here, while SQL Server
		// raises an invalid length error for LEFT and RIGHT.
		F(db, "tsql_left", 2, a => { var s = Conv.Str(a[0]); return s.Substring(0, (int)Math.Clamp(Conv.Long(a[1]), 0, s.Length)); });
		F(db, "tsql_right", 2, a => { var s = Conv.Str(a[0]); return s.Substring(s.Length - (int)Math.Clamp(Conv.Long(a[1]), 0, s.Length)); });
		F(db, "charindex", -1, a => {
			if (a[0] == null || a[1] == null) return null;
			string h = Conv.Str(a[1]);
			int from = a.Length > 2 && a[2] != null ? (int)Math.Max(0, Conv.Long(a[2]) - 1) : 0;
			return from > h.Length ? 0L : (long)(h.IndexOf(Conv.Str(a[0]), from, StringComparison.OrdinalIgnoreCase) + 1);
		});
		F(db, "tsql_datetime", 1, a => Conv.Fmt(Conv.Date(a[0])));
		F(db, "tsql_date", 1, a => Conv.Fmt(Conv.Date(a[0]).Date));
		F(db, "tsql_bit", 1, a => Conv.Long(a[0]) != 0 ? 1L : 0L);
		F(db, "year", 1, a => (long)Conv.Date(a[0]).Year);
		F(db, "month", 1, a => (long)Conv.Date(a[0]).Month);
		F(db, "day", 1, a => (long)Conv.Date(a[0]).Day);
		F(db, "ceiling", 1, a => a[0] is long ? a[0] : Math.Ceiling(Conv.Dbl(a[0])));
		F(db, "floor", 1, a => a[0] is long ? a[0] : Math.Floor(Conv.Dbl(a[0])));
		F(db, "dateadd", 3, a => {
			var d = Conv.Date(a[2]);
			long n = Conv.Long(a[1]);
			return Conv.Fmt(Part(a[0]) switch {
				"year" => d.AddYears((int)n), "quarter" => d.AddMonths(3 * (int)n), "month" => d.AddMonths((int)n),
				"week" => d.AddDays(7 * n), "hour" => d.AddHours(n), "minute" => d.AddMinutes(n), "second" => d.AddSeconds(n),
				"millisecond" => d.AddMilliseconds(n), _ => d.AddDays(n),
			});
		});
		F(db, "datediff", 3, a => {
			DateTime x = Conv.Date(a[1]), y = Conv.Date(a[2]);
			string p = Part(a[0]);
			// Weeks are whole seven-day spans rounded down, so from a Saturday to the following
			// Sunday gives 0 here. SQL Server counts the week boundaries crossed and gives 1.
			return p switch {
				"year" => (long)(y.Year - x.Year), "quarter" => (long)((y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3),
				"month" => (long)((y.Year - x.Year) * 12 + y.Month - x.Month), "week" => (long)Math.Floor((y.Date - x.Date).TotalDays / 7),
				"hour" => (long)(Trunc(y, p) - Trunc(x, p)).TotalHours, "minute" => (long)(Trunc(y, p) - Trunc(x, p)).TotalMinutes,
				"second" => (long)(Trunc(y, p) - Trunc(x, p)).TotalSeconds, "millisecond" => (long)(y - x).TotalMilliseconds,
				_ => (long)(y.Date - x.Date).TotalDays,
			};
		});
	}
}
