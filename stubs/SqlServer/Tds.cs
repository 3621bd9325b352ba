// TDS side of the SQL Server stand-in: packets, tokens, type encodings and one session per client connection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>A growing reply buffer with the TDS token writers.</summary>
sealed class Buf {
	public byte[] B = new byte[8192];
	public int Len;
	int lastDone = -1;

	void Need(int n) { if (Len + n > B.Length) Array.Resize(ref B, Math.Max(B.Length * 2, Len + n)); }
	public void U8(int v) { Need(1); B[Len++] = (byte)v; }
	public void U16(int v) { U8(v); U8(v >> 8); }
	public void I32(int v) { U16(v); U16(v >> 16); }
	public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
	public void Raw(ReadOnlySpan<byte> s) { Need(s.Length); s.CopyTo(B.AsSpan(Len)); Len += s.Length; }
	public void Ucs(string s) => Raw(Encoding.Unicode.GetBytes(s));
	public void BVar(string s) { U8(s.Length); Ucs(s); }
	public void UsVar(string s) { U16(s.Length); Ucs(s); }
	public void Truncate(int len) { Len = len; if (lastDone >= len) lastDone = -1; }

	/// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF); written with MORE, cleared on the last one by Finish.</summary>
	public void Done(int tok, int status, int cmd, long rows) { lastDone = Len; U8(tok); U16(status | 1); U16(cmd); I64(rows); }
	public void Finish(int tok) {
		if (!(lastDone >= 0 && lastDone + 13 == Len && B[lastDone] == tok)) Done(tok, 0, 0, 0);
		B[lastDone + 1] &= 0xFE;
	}
	public void EnvStr(int type, string nv, string ov) { U8(0xE3); U16(3 + 2 * (nv.Length + ov.Length)); U8(type); BVar(nv); BVar(ov); }
	public void EnvBytes(int type, byte[] nv, byte[] ov) { U8(0xE3); U16(3 + nv.Length + ov.Length); U8(type); U8(nv.Length); Raw(nv); U8(ov.Length); Raw(ov); }
	/// <summary>ERROR (0xAA) or INFO (0xAB).</summary>
	public void Message(int tok, int number, int cls, string msg, string proc, int line) {
		const string server = "standin";
		if (msg.Length > 4000) msg = msg.Substring(0, 4000);
		U8(tok); U16(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * server.Length + 1 + 2 * proc.Length + 4);
		I32(number); U8(1); U8(cls); UsVar(msg); BVar(server); BVar(proc); I32(line);
	}
}

/// <summary>Reads a request payload.</summary>
sealed class Rd {
	public readonly byte[] B;
	public int P;
	public Rd(byte[] b) { B = b; }
	public bool End => P >= B.Length;
	public int U8() => B[P++];
	public int U16() { int v = B[P] | B[P + 1] << 8; P += 2; return v; }
	public int I32() { int v = BitConverter.ToInt32(B, P); P += 4; return v; }
	public long I64() { long v = BitConverter.ToInt64(B, P); P += 8; return v; }
	public byte[] Bytes(int n) { var r = B.AsSpan(P, n).ToArray(); P += n; return r; }
	public string Ucs(int chars) { var s = Encoding.Unicode.GetString(B, P, chars * 2); P += chars * 2; return s; }
	/// <summary>Skips ALL_HEADERS (a DWORD total length, then the headers).</summary>
	public void SkipHeaders() { int n = B.Length >= 4 ? BitConverter.ToInt32(B, 0) : 0; if (n >= 4 && n <= B.Length) P = n; }
	public byte[] Plp() {
		if (I64() == -1) return null;
		var ms = new MemoryStream();
		for (int n; (n = I32()) != 0; P += n) ms.Write(B, P, n);
		return ms.ToArray();
	}
}

/// <summary>A SQL Server type as sent in TYPE_INFO, with its value encoding. Values inside the stand-in are in
/// SQLite storage form: long, double, string (also datetimes and GUIDs), byte[] or null.</summary>
sealed class ColType {
	public readonly byte T, Prec, Scale;
	public readonly int Len;
	public static readonly byte[] Coll = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

	public ColType(byte t, int len, byte prec = 0, byte scale = 0) { T = t; Len = len; Prec = prec; Scale = scale; }
	bool UShortLen => T is 0xE7 or 0xA5 or 0xA7;
	public bool Plp => UShortLen && Len == 0xFFFF;
	public static ColType NVarChar(int chars) => new(0xE7, chars < 0 || chars > 4000 ? 0xFFFF : Math.Max(chars, 1) * 2);
	public ColType AsMax() => new(T, 0xFFFF);

	/// <summary>The wire type for a T-SQL type name such as "nvarchar(50)", "decimal(18,4)" or "int"; null when unknown.</summary>
	public static ColType FromSql(string type) {
		if (string.IsNullOrEmpty(type)) return null;
		type = type.ToLowerInvariant().Replace(" ", "");
		int p = type.IndexOf('(');
		string n = p < 0 ? type : type.Substring(0, p);
		string[] a = p < 0 ? Array.Empty<string>() : type.Substring(p + 1).TrimEnd(')').Split(',');
		int A(int i, int d) => i < a.Length && int.TryParse(a[i], out int v) ? v : i < a.Length && a[i] == "max" ? -1 : d;
		switch (n) {
			case "int": return new(0x26, 4);
			case "bigint": return new(0x26, 8);
			case "smallint": return new(0x26, 2);
			case "tinyint": return new(0x26, 1);
			case "bit": return new(0x68, 1);
			case "float": return new(0x6D, A(0, 53) <= 24 ? 4 : 8);
			case "real": return new(0x6D, 4);
			case "decimal": case "numeric": return new(0x6A, 17, (byte)A(0, 18), (byte)A(1, 0));
			// Money is described to the client as decimal(19,4) and smallmoney as decimal(10,4);
			// SQL Server sends both columns with the money type and its 8- or 4-byte encoding.
			case "money": return new(0x6A, 17, 19, 4);
			case "smallmoney": return new(0x6A, 17, 10, 4);
			// Smalldatetime goes out as an 8-byte datetime; SQL Server sends it as the 4-byte
			// form, with days and minutes only.
			case "datetime": case "smalldatetime": return new(0x6F, 8);
			case "date": return new(0x28, 3);
			case "datetime2": return new(0x2A, 8, 0, (byte)A(0, 7));
			case "uniqueidentifier": return new(0x24, 16);
			// Varchar and char columns are sent as Unicode nvarchar; SQL Server sends them as
			// single-byte varchar or char with their collation.
			case "nvarchar": case "varchar": case "nchar": case "char": return NVarChar(A(0, 1));
			case "sysname": return NVarChar(128);
			// Time, datetimeoffset and xml columns all go out as nvarchar(max) text, unlike SQL
			// Server, which sends each with its own type.
			case "ntext": case "text": case "xml": case "time": case "datetimeoffset": return NVarChar(-1);
			case "varbinary": case "binary": int l = A(0, 1); return new(0xA5, l < 0 || l > 8000 ? 0xFFFF : l);
			case "image": return new(0xA5, 0xFFFF);
			case "timestamp": case "rowversion": return new(0xA5, 8);
			default: return null;
		}
	}

	/// <summary>The type for a result column made by an expression, from its values.</summary>
	public static ColType Infer(List<object[]> rows, int c) {
		bool i = false, f = false, s = false, b = false, small = true;
		int max = 0;
		foreach (var r in rows)
			switch (r[c]) {
				case long l: i = true; small &= l >= int.MinValue && l <= int.MaxValue; break;
				case double: f = true; break;
				case string str: s = true; max = Math.Max(max, str.Length); break;
				case byte[]: b = true; break;
			}
		if (s) return NVarChar(max > 4000 ? -1 : 4000);
		if (b) return new(0xA5, 0xFFFF);
		if (f) return new(0x6D, 8);
		if (i) return new(0x26, small ? 4 : 8);
		return NVarChar(4000);
	}

	public void WriteInfo(Buf w) {
		w.U8(T);
		switch (T) {
			case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: w.U8(Len); break;
			case 0x6A: case 0x6C: w.U8(17); w.U8(Prec); w.U8(Scale); break;
			case 0x29: case 0x2A: case 0x2B: w.U8(Scale); break;
			case 0xE7: case 0xA7: w.U16(Len); w.Raw(Coll); break;
			case 0xA5: w.U16(Len); break;
		}
	}

	public void WriteValue(Buf w, object v) {
		if (v == null) {
			if (Plp) w.I64(-1); else if (UShortLen) w.U16(0xFFFF); else w.U8(0);
			return;
		}
		switch (T) {
			case 0x26: { long x = Conv.Long(v); w.U8(Len); for (int i = 0; i < Len; i++) w.U8((int)(x >> (8 * i))); break; }
			case 0x68: w.U8(1); w.U8(Conv.Long(v) != 0 ? 1 : 0); break;
			case 0x6D:
				if (Len == 4) { w.U8(4); w.I32(BitConverter.SingleToInt32Bits((float)Conv.Dbl(v))); }
				else { w.U8(8); w.I64(BitConverter.DoubleToInt64Bits(Conv.Dbl(v))); }
				break;
			case 0x6A: case 0x6C: {
				decimal d = Math.Round(Conv.Dec(v), Math.Min((int)Scale, 28));
				int[] bits = decimal.GetBits(d);
				var mag = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
				mag *= BigInteger.Pow(10, Scale - ((bits[3] >> 16) & 0xFF));
				var m = new byte[16];
				mag.TryWriteBytes(m, out _, isUnsigned: true);
				w.U8(17); w.U8(d < 0 ? 0 : 1); w.Raw(m);
				break;
			}
			case 0x6E: {
				long m = (long)Math.Round(Conv.Dec(v) * 10000);
				if (Len == 4) { w.U8(4); w.I32((int)m); } else { w.U8(8); w.I32((int)(m >> 32)); w.I32((int)m); }
				break;
			}
			case 0x6F: {
				var dt = Conv.Date(v);
				int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
				if (Len == 4) { w.U8(4); w.U16(days); w.U16((int)dt.TimeOfDay.TotalMinutes); break; }
				long t = (long)Math.Round(dt.TimeOfDay.Ticks / 10000.0 * 0.3);
				if (t >= 25920000) { days++; t = 0; }
				w.U8(8); w.I32(days); w.I32((int)t);
				break;
			}
			case 0x28: w.U8(3); Days(w, Conv.Date(v)); break;
			case 0x2A: { var dt = Conv.Date(v); int tl = TimeLen(); w.U8(tl + 3); Time(w, dt.TimeOfDay.Ticks, tl); Days(w, dt); break; }
			case 0x29: { var ts = TimeSpan.Parse(Conv.Str(v), CultureInfo.InvariantCulture); int tl = TimeLen(); w.U8(tl); Time(w, ts.Ticks, tl); break; }
			case 0x24: w.U8(16); w.Raw(Conv.Guid(v).ToByteArray()); break;
			case 0xE7: Var(w, Encoding.Unicode.GetBytes(Conv.Str(v))); break;
			case 0xA7: Var(w, Encoding.Latin1.GetBytes(Conv.Str(v))); break;
			case 0xA5: Var(w, Conv.Bytes(v)); break;
			default: throw new SqlErr(50000, $"Type 0x{T:X2} cannot be sent.");
		}
	}

	int TimeLen() => Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
	void Time(Buf w, long ticks, int tl) { long x = ticks / (long)Math.Pow(10, 7 - Scale); for (int i = 0; i < tl; i++) w.U8((int)(x >> (8 * i))); }
	static void Days(Buf w, DateTime d) { int x = (d.Date - DateTime.MinValue).Days; w.U8(x); w.U8(x >> 8); w.U8(x >> 16); }

	void Var(Buf w, byte[] b) {
		if (!Plp) {
			int n = Math.Min(b.Length, Len);
			w.U16(n); w.Raw(b.AsSpan(0, n));
			return;
		}
		w.I64(b.Length);
		for (int o = 0; o < b.Length; o += 4000) { int n = Math.Min(4000, b.Length - o); w.I32(n); w.Raw(b.AsSpan(o, n)); }
		w.I32(0);
	}

	/// <summary>Reads TYPE_INFO and value of an RPC parameter; fixed and text types are mapped to their N/max types.</summary>
	public static (ColType, object) ReadParam(Rd r) {
		byte t = (byte)r.U8();
		int fixedLen = t switch { 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3B or 0x3A or 0x7A => 4, 0x7F or 0x3E or 0x3D or 0x3C => 8, 0x1F => 0, _ => -1 };
		if (fixedLen >= 0) {
			byte nt = t switch { 0x32 => 0x68, 0x3B or 0x3E => 0x6D, 0x3D or 0x3A => 0x6F, 0x3C or 0x7A => 0x6E, _ => 0x26 };
			var f = new ColType(nt, fixedLen == 0 ? 4 : fixedLen);
			return (f, fixedLen == 0 ? null : f.Decode(r.Bytes(fixedLen)));
		}
		ColType ct;
		switch (t) {
			case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: ct = new(t, r.U8()); break;
			case 0x6A: case 0x6C: ct = new(0x6A, r.U8(), (byte)r.U8(), (byte)r.U8()); break;
			case 0x28: ct = new(t, 3); break;
			case 0x29: case 0x2A: case 0x2B: ct = new(t, 0, 0, (byte)r.U8()); break;
			case 0xE7: case 0xEF: case 0xA7: case 0xAF: ct = new(t is 0xAF or 0xA7 ? (byte)0xA7 : (byte)0xE7, r.U16()); r.P += 5; break;
			case 0xA5: case 0xAD: ct = new(0xA5, r.U16()); break;
			case 0x23: case 0x63: case 0x22: {
				r.I32();
				if (t != 0x22) r.P += 5;
				ct = new(t == 0x23 ? (byte)0xA7 : t == 0x63 ? (byte)0xE7 : (byte)0xA5, 0xFFFF);
				int n = r.I32();
				return (ct, n < 0 ? null : ct.Decode(r.Bytes(n)));
			}
			case 0xF1: {
				if (r.U8() != 0) { r.Ucs(r.U8()); r.Ucs(r.U8()); r.Ucs(r.U16()); }
				var b = r.Plp();
				return (NVarChar(-1), b == null ? null : Encoding.Unicode.GetString(b));
			}
			default: throw new SqlErr(8016, $"The incoming RPC stream has a parameter of unsupported type 0x{t:X2}.");
		}
		if (ct.Plp) { var b = r.Plp(); return (ct, b == null ? null : ct.Decode(b)); }
		if (ct.UShortLen) { int n = r.U16(); return (ct, n == 0xFFFF ? null : ct.Decode(r.Bytes(n))); }
		int len = r.U8();
		return (ct, len == 0 ? null : ct.Decode(r.Bytes(len)));
	}

	/// <summary>A value from the client, converted to the stand-in's storage form.</summary>
	object Decode(byte[] b) {
		switch (T) {
			case 0x26: return b.Length switch { 1 => (long)b[0], 2 => (long)BitConverter.ToInt16(b), 4 => (long)BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
			case 0x68: return b[0] != 0 ? 1L : 0L;
			case 0x6D: return b.Length == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
			case 0x6E: return b.Length == 4 ? BitConverter.ToInt32(b) / 10000.0 : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000.0;
			case 0x6A: {
				var m = new byte[12];
				b.AsSpan(1, Math.Min(12, b.Length - 1)).CopyTo(m);
				// Decimal parameters are stored as double, so digits past double precision are
				// lost; SQL Server keeps the value as an exact decimal.
				return (double)new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), b[0] == 0, Math.Min(Scale, (byte)28));
			}
			case 0x6F:
				return Conv.Fmt(b.Length == 4
					? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
					: new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * 10000000.0 / 300)));
			case 0x28: return Conv.Fmt(DateAt(b, 0));
			case 0x29: return new TimeSpan(TimeAt(b, b.Length)).ToString(@"hh\:mm\:ss\.fffffff", CultureInfo.InvariantCulture);
			case 0x2A: return Conv.Fmt(DateAt(b, b.Length - 3).AddTicks(TimeAt(b, b.Length - 3)));
			case 0x2B: return Conv.Fmt(DateAt(b, b.Length - 5).AddTicks(TimeAt(b, b.Length - 5)).AddMinutes(BitConverter.ToInt16(b, b.Length - 2)));
			case 0x24: return new Guid(b).ToString().ToUpperInvariant();
			case 0xE7: return Encoding.Unicode.GetString(b);
			case 0xA7: return Encoding.Latin1.GetString(b);
			default: return b;
		}
	}
	static DateTime DateAt(byte[] b, int o) => DateTime.MinValue.AddDays(b[o] | b[o + 1] << 8 | b[o + 2] << 16);
	long TimeAt(byte[] b, int n) { long x = 0; for (int i = 0; i < n; i++) x |= (long)b[i] << (8 * i); return x * (long)Math.Pow(10, 7 - Scale); }
}

/// <summary>Conversions between storage values (long, double, string, byte[]) and .NET values.</summary>
static class Conv {
	public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	public static string Fmt(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
	public static long Long(object v) => v switch {
		long l => l,
		double d => (long)d,
		string s => long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out var l) ? l : (long)Num(s),
		_ => Convert.ToInt64(v, Inv),
	};
	public static double Dbl(object v) => v switch { double d => d, long l => l, string s => (double)Num(s), _ => Convert.ToDouble(v, Inv) };
	public static decimal Dec(object v) => v switch { long l => l, double d => (decimal)d, string s => Num(s), _ => Convert.ToDecimal(v, Inv) };
	static decimal Num(string s) => decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out var d) ? d
		: throw new SqlErr(8114, $"Error converting data type nvarchar to numeric: '{s}'.");
	public static DateTime Date(object v) => v switch {
		string s when DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out var d) => d,
		long l => new DateTime(1900, 1, 1).AddDays(l),
		double x => new DateTime(1900, 1, 1).AddDays(x),
		_ => throw new SqlErr(241, $"Conversion failed when converting date and/or time from character string '{v}'."),
	};
	public static Guid Guid(object v) => v is byte[] b && b.Length == 16 ? new Guid(b)
		: System.Guid.TryParse(Str(v), out var g) ? g : throw new SqlErr(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
	public static string Str(object v) => v switch {
		null => null,
		string s => s,
		long l => l.ToString(Inv),
		double d => d.ToString("R", Inv),
		byte[] b => Encoding.UTF8.GetString(b),
		_ => Convert.ToString(v, Inv),
	};
	public static byte[] Bytes(object v) => v switch {
		byte[] b => b,
		string s => Encoding.Unicode.GetBytes(s),
		long l => BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(l)),
		_ => BitConverter.GetBytes(Dbl(v)),
	};
	/// <summary>Converts a value to the storage form of a declared T-SQL type (parameters, variables).</summary>
	public static object Coerce(string type, object v) {
		var ct = v == null ? null : ColType.FromSql(type);
		if (ct == null) return v;
		return ct.T switch {
			0x68 => Long(v) != 0 ? 1L : 0L,
			0x26 => Long(v),
			0x6D or 0x6A => Dbl(v),
			0x6F or 0x28 or 0x2A => Fmt(Date(v)),
			0x24 => Guid(v).ToString().ToUpperInvariant(),
			0xE7 => v is byte[] ? v : Str(v),
			_ => v,
		};
	}
}

/// <summary>One client connection: reads TDS messages and answers them.</summary>
sealed class Session {
	readonly Db db;
	readonly TcpClient tcp;
	Stream s;
	public readonly int Id;
	public bool NoCount, FmtOnly;
	public string LastError;
	public readonly Dictionary<int, (string sql, string decl)> Prepared = new();
	public int NextHandle = 1;
	const int PacketSize = 4096;

	public Session(Db db, TcpClient tcp, int id) { this.db = db; this.tcp = tcp; Id = id; }

	public void Run() {
		try {
			s = tcp.GetStream();
			while (true) {
				var (type, status, data) = Read();
				if (data == null) break;
				if ((status & 0x08) != 0) Reset();
				Handle(type, data);
			}
		} catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
		catch (Exception e) { Console.Error.WriteLine($"session {Id}: {e}"); }
		finally { db.EndSession(Id); tcp.Close(); }
	}

	/// <summary>RESETCONNECTION (a pooled connection reused): session options off, an open transaction rolled back.</summary>
	void Reset() {
		NoCount = FmtOnly = false;
		Prepared.Clear();
		lock (db.Lock) if (db.TxOwner == Id) db.Rollback(Id);
	}

	(int, int, byte[]) Read() {
		var ms = new MemoryStream();
		var h = new byte[8];
		int type = -1, first = 0;
		while (true) {
			if (!Fill(h)) return (0, 0, null);
			var p = new byte[(h[2] << 8 | h[3]) - 8];
			if (!Fill(p)) return (0, 0, null);
			ms.Write(p);
			if (type < 0) { type = h[0]; first = h[1]; }
			if ((h[1] & 0x01) != 0) return (type, first, ms.ToArray());
		}
	}

	bool Fill(byte[] b) {
		for (int o = 0, n; o < b.Length; o += n)
			if ((n = s.Read(b, o, b.Length - o)) <= 0) return false;
		return true;
	}

	void Send(Buf w) {
		var o = new MemoryStream();
		int off = 0, id = 1;
		do {
			int n = Math.Min(PacketSize - 8, w.Len - off);
			bool last = off + n >= w.Len;
			o.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(Id >> 8), (byte)Id, (byte)id++, 0 });
			o.Write(w.B, off, n);
			off += n;
		} while (off < w.Len);
		o.WriteTo(s);
		s.Flush();
	}

	void Handle(int type, byte[] data) {
		switch (type) {
			case 0x12: Send(PreLogin()); break;
			case 0x10: Send(Login(data)); break;
			case 0x01: {
				var r = new Rd(data);
				r.SkipHeaders();
				string sql = Encoding.Unicode.GetString(data, r.P, data.Length - r.P);
				Send(Exec(x => x.RunBatch(sql), 0xFD));
				break;
			}
			case 0x03: Send(Exec(x => x.RunRpcs(data), 0xFE)); break;
			case 0x0E: Send(Exec(x => x.RunTm(data), 0xFD)); break;
			// An attention is answered at once with a DONE token that carries the
			// attention-acknowledged status; any request has already finished by then, since each
			// one is answered before the next packet is read.
			case 0x06: { var w = new Buf(); w.Done(0xFD, 0x20, 0, 0); w.Finish(0xFD); Send(w); break; }
			default: throw new IOException("unexpected packet type " + type);
		}
	}

	/// <summary>Runs a request under the database lock; an error becomes ERROR + DONE(ERROR) after the good output.</summary>
	public Buf Exec(Action<Exec> body, int doneTok) {
		var w = new Buf();
		var x = new Exec(db, this, w);
		LastError = null;
		// Every request of every session runs under the one database lock, so requests from
		// different connections never overlap; SQL Server runs sessions concurrently.
		lock (db.Lock) {
			db.WaitTx(Id);
			try { body(x); }
			catch (Exception e) {
				var se = e as SqlErr ?? new SqlErr(50000, e.Message);
				LastError = $"Msg {se.Number}: {se.Message}";
				w.Truncate(x.Mark);
				w.Message(0xAA, se.Number, se.Class, se.Message, x.ProcName ?? "", 1);
				w.Done(doneTok, 0x02, 0, 0);
			}
		}
		w.Finish(doneTok);
		return w;
	}

	static Buf PreLogin() {
		var w = new Buf();
		int[] lens = { 6, 1, 1, 4, 1 }; // VERSION, ENCRYPTION, INSTOPT, THREADID, MARS
		int off = lens.Length * 5 + 1;
		for (int i = 0; i < lens.Length; i++) { w.U8(i); w.U8(off >> 8); w.U8(off); w.U8(0); w.U8(lens[i]); off += lens[i]; }
		w.U8(0xFF);
		w.Raw(new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }); // 15.0.2000
		// Encryption is answered as not supported, so the client goes straight to the login
		// without a TLS handshake; SQL Server itself supports encryption and at least encrypts the
		// login packet.
		w.U8(2); // ENCRYPT_NOT_SUP
		w.U8(0); w.I32(0); w.U8(0);
		return w;
	}

	/// <summary>
	/// Any login is accepted: user name and password are never read, and only the database name is
	/// taken from the login record; SQL Server checks the credentials and answers a failed login
	/// with error 18456.
	/// </summary>
	static Buf Login(byte[] d) {
		int off = d[68] | d[69] << 8, len = d[70] | d[71] << 8;
		// The requested database is taken as given and its name is echoed back; SQL Server refuses
		// a login whose database cannot be opened, with error 4060.
		string dbName = len > 0 ? Encoding.Unicode.GetString(d, off, len * 2) : "master";
		var w = new Buf();
		w.EnvStr(1, dbName, "master");
		w.Message(0xAB, 5701, 0, $"Changed database context to '{dbName}'.", "", 1);
		w.EnvBytes(7, ColType.Coll, Array.Empty<byte>());
		w.EnvStr(2, "us_english", "");
		const string prog = "Microsoft SQL Server";
		w.U8(0xAD); w.U16(1 + 4 + 1 + 2 * prog.Length + 4);
		w.U8(1); w.Raw(new byte[] { 0x74, 0, 0, 0x04 }); w.BVar(prog); w.Raw(new byte[] { 15, 0, 0x07, 0xD0 });
		// The packet size is always reported as 4096, whatever size the client asked for in its
		// login; SQL Server grants the size the client requests.
		w.EnvStr(4, PacketSize.ToString(CultureInfo.InvariantCulture), PacketSize.ToString(CultureInfo.InvariantCulture));
		w.Done(0xFD, 0, 0, 0);
		w.Finish(0xFD);
		return w;
	}
}
