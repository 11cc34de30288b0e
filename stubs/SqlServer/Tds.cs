// Stand-in for SQL Server, used only for development and tests (no SQL Server runs here).
// This file speaks TDS 7.4 as SqlClient sends it, without encryption: PRELOGIN, LOGIN7, SQL batches, RPC
// (sp_executesql and stored procedures), transaction manager requests and attention; it answers with
// result sets (COLMETADATA/ROW), DONE tokens carrying row counts, and ERROR tokens.
using System.Text;
using static System.Buffers.Binary.BinaryPrimitives;

namespace SqlServerStandIn;

sealed class TdsSession(Stream net, SqlEngine db)
{
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };             // SQL_Latin1_General_CP1_CI_AS
    readonly MemoryStream o = new();
    int packetSize = 4096;
    long transactionId;

    public void Run()
    {
        while (ReadMessage() is var (type, status, p))
        {
            // Only an open transaction is rolled back here, whereas SQL Server's connection reset
            // also restores session options and drops temporary objects.
            if ((status & 0x08) != 0 && db.InTransaction) db.Rollback();             // pooled connection reset
            switch (type)
            {
                case 0x12: PreLogin(); break;
                case 0x10: Login(p); break;
                case 0x01: Batch(p); break;
                case 0x03: Rpc(p); break;
                case 0x0E: TransactionRequest(p); break;
                case 0x06: DoneToken(Done, DoneAttn, 0, 0); break;                      // attention (cancel)
                default: return;
            }
            Send();
        }
    }

    (byte, byte, byte[])? ReadMessage()
    {
        var payload = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0, last;
        do
        {
            if (!ReadExact(header)) return null;
            if (payload.Length == 0) { type = header[0]; status = header[1]; }
            last = header[1];
            var body = new byte[ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExact(body)) return null;
            payload.Write(body);
        } while ((last & 0x01) == 0);                                                 // until end of message
        return (type, status, payload.ToArray());
    }

    bool ReadExact(byte[] buf)
    {
        for (int got = 0, n; got < buf.Length; got += n)
            if ((n = net.Read(buf, got, buf.Length - got)) == 0) return false;
        return true;
    }

    void Send()
    {
        var data = o.ToArray();
        o.SetLength(0);
        int max = packetSize - 8;
        byte id = 1;
        for (int off = 0; ; off += max)
        {
            int len = Math.Min(max, data.Length - off);
            bool end = off + len >= data.Length;
            var h = new byte[8];
            h[0] = 0x04;                                                              // tabular result
            h[1] = (byte)(end ? 1 : 0);
            WriteUInt16BigEndian(h.AsSpan(2), (ushort)(len + 8));
            h[6] = id++;
            net.Write(h);
            net.Write(data, off, len);
            if (end) break;
        }
        net.Flush();
    }

    // ---- Requests

    void PreLogin()
    {
        // Options VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS; then their data.
        byte[] header = { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF };
        o.Write(header);
        o.Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, /*encryption*/ 2, /*instopt*/ 0, /*mars*/ 0 });
    }

    void Login(byte[] p)
    {
        // The user name and password in LOGIN7 are never read, so any login succeeds, whereas SQL
        // Server authenticates them.
        packetSize = Math.Clamp(ReadInt32LittleEndian(p.AsSpan(8)), 512, 32767);
        int ib = ReadUInt16LittleEndian(p.AsSpan(68)), cch = ReadUInt16LittleEndian(p.AsSpan(70));
        var database = cch > 0 ? Encoding.Unicode.GetString(p, ib, cch * 2) : "master";
        db.Database = database;
        EnvChange(1, database, "master");
        Token(0xE3, () => { B(7); B(5); o.Write(Collation); B(0); });
        EnvChange(2, "us_english", "");
        Token(0xAD, () =>                                                             // LOGINACK
        {
            B(1); o.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });                     // TDS 7.4
            BVarChar("Microsoft SQL Server");
            o.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        });
        EnvChange(4, packetSize.ToString(), "4096");
        DoneToken(Done, 0, 0, 0);
    }

    void Batch(byte[] p)
    {
        int headers = ReadInt32LittleEndian(p);                                        // ALL_HEADERS
        var sql = Encoding.Unicode.GetString(p, headers, p.Length - headers);
        Respond(Done, emit => db.Execute(sql, null, emit), false, false);
    }

    void Rpc(byte[] p)
    {
        var r = new Reader(p, ReadInt32LittleEndian(p));
        while (r.More)
        {
            int nameLength = r.U16();
            // Only procedure id 10 gets a real name, whereas SQL Server also serves other
            // well-known ids such as sp_prepare and sp_execute by number.
            var name = nameLength == 0xFFFF ? (r.U16() is var id && id == 10 ? "sp_executesql" : $"system procedure #{id}") : r.Chars(nameLength);
            r.U16();                                                                  // option flags
            var args = new List<(string, object)>();
            Exception bad = null;
            try
            {
                while (r.More && r.Peek() is not (0xFF or 0x80 or 0xFE))
                {
                    var pname = r.Chars(r.Byte());
                    // The output flag is ignored and no RETURNVALUE tokens are ever sent, so
                    // output parameters get no values back, unlike SQL Server.
                    r.Byte();                                                         // status flags
                    args.Add((pname == "" ? null : pname, SqlEngine.ToSqlite(ReadValue(r))));
                }
            }
            catch (Exception e) { bad = e; r.SkipToEnd(); }
            bool more = r.More;
            if (more) r.Byte();                                                       // batch separator
            Respond(DoneInProc, emit => { if (bad != null) throw bad; db.Call(name, args, emit); }, true, more);
        }
    }

    void TransactionRequest(byte[] p)
    {
        var r = new Reader(p, ReadInt32LittleEndian(p));
        int request = r.U16();
        ushort status = 0;
        try
        {
            // The isolation level and name sent with a begin request are not read. Request types
            // other than 5, 7 and 8, such as save transaction, get only a plain DONE, whereas SQL
            // Server acts on them.
            if (request == 5) BeginTransaction();
            else if (request is 7 or 8)
            {
                if (request == 7) db.Commit(); else db.Rollback();
                Token(0xE3, () => { B((byte)(request == 7 ? 9 : 10)); B(0); B(8); I64(transactionId); });
                if (r.More) r.Chars(r.Byte());                                       // transaction name
                if (r.More && r.Byte() == 1) BeginTransaction();                      // commit/rollback and begin
            }
        }
        catch (Exception e) { Error(e.Message); status = DoneError; }
        DoneToken(Done, status, 0, 0);
    }

    void BeginTransaction()
    {
        db.Begin();
        transactionId++;
        Token(0xE3, () => { B(8); B(8); I64(transactionId); B(0); });
    }

    /// <summary>Runs a request, writing each statement's result; an exception becomes an ERROR token.</summary>
    void Respond(byte statementDone, Action<Action<Result>> work, bool rpc, bool more)
    {
        ushort status = 0;
        try { work(WriteResult); }
        catch (Exception e)
        {
            Error(e is Microsoft.Data.Sqlite.SqliteException or SqlError ? e.Message : e.GetType().Name + ": " + e.Message);
            status = DoneError;
        }
        // Status 0 is sent for every call, whereas SQL Server returns the procedure's own return
        // value.
        if (rpc) { B(0x79); I32(0); }                                                 // RETURNSTATUS
        DoneToken(rpc ? DoneProc : Done, (ushort)(status | (more ? DoneMore : 0)), 0, 0);

        void WriteResult(Result res)
        {
            if (res.Set != null) WriteSet(res.Set, statementDone);
            else if (res.Rows >= 0) DoneToken(statementDone, DoneMore | DoneCount, 0xC5, res.Rows);
        }
    }

    // ---- RPC parameter values (TYPE_INFO followed by the value)

    static object ReadValue(Reader r)
    {
        byte t = r.Byte();
        switch (t)
        {
            case 0x1F: return null;                                                   // NULL
            case 0x30: return (long)r.Byte();                                         // tinyint
            case 0x32: return r.Byte() != 0;                                          // bit
            case 0x34: return (long)(short)r.U16();
            case 0x38: return (long)r.I32();
            case 0x7F: return r.I64();
            case 0x3B: return (double)BitConverter.Int32BitsToSingle(r.I32());
            case 0x3E: return BitConverter.Int64BitsToDouble(r.I64());
            case 0x3D: return DateTimeValue(r, 8);
            case 0x3A: return DateTimeValue(r, 4);
            case 0x3C: return Money(r, 8);
            case 0x7A: return Money(r, 4);
            case 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24:                       // INTN BITN FLTN MONEYN DATETIMN GUID
            {
                r.Byte();
                int len = r.Byte();
                if (len == 0) return null;
                return t switch
                {
                    0x26 => (object)(len switch { 1 => (long)r.Byte(), 2 => (long)(short)r.U16(), 4 => (long)r.I32(), _ => r.I64() }),
                    0x68 => r.Byte() != 0,
                    0x6D => len == 4 ? BitConverter.Int32BitsToSingle(r.I32()) : BitConverter.Int64BitsToDouble(r.I64()),
                    0x6E => Money(r, len),
                    0x6F => DateTimeValue(r, len),
                    _ => new Guid(r.Bytes(16))
                };
            }
            case 0x6A or 0x6C or 0x37 or 0x3F:                                         // decimal/numeric
            {
                r.Byte(); r.Byte();
                int scale = r.Byte(), len = r.Byte();
                if (len == 0) return null;
                bool positive = r.Byte() == 1;
                var mag = new byte[16];
                Array.Copy(r.Bytes(len - 1), mag, len - 1);
                var value = new decimal(ReadInt32LittleEndian(mag), ReadInt32LittleEndian(mag.AsSpan(4)), ReadInt32LittleEndian(mag.AsSpan(8)), !positive, (byte)scale);
                return value;
            }
            case 0x28:                                                                // date
                return r.Byte() == 0 ? null : DateTime.MinValue.AddDays(r.UInt(3));
            case 0x29 or 0x2A or 0x2B:                                                // time, datetime2, datetimeoffset
            {
                int scale = r.Byte(), len = r.Byte();
                if (len == 0) return null;
                int timeLen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                long ticks = r.UInt(timeLen) * (long)Math.Pow(10, 7 - scale);
                if (t == 0x29) return new TimeSpan(ticks).ToString("c");
                var d = DateTime.MinValue.AddDays(r.UInt(3)).AddTicks(ticks);
                return t == 0x2B ? d.AddMinutes((short)r.U16()) : d;
            }
            case 0xA5 or 0xA7 or 0xAD or 0xAF or 0xE7 or 0xEF:                        // var/char/binary, n(var)char
            {
                int max = r.U16();
                bool text = t is 0xA7 or 0xAF or 0xE7 or 0xEF;
                if (text) r.Bytes(5);                                                 // collation
                byte[] data;
                if (max == 0xFFFF) data = r.Plp();
                else { int len = r.U16(); data = len == 0xFFFF ? null : r.Bytes(len); }
                if (data == null) return null;
                return t is 0xE7 or 0xEF ? Encoding.Unicode.GetString(data) : text ? Encoding.Latin1.GetString(data) : data;
            }
            case 0x22 or 0x23 or 0x63:                                                 // image, text, ntext
            {
                r.I32();
                if (t != 0x22) r.Bytes(5);
                int len = r.I32();
                if (len == -1) return null;
                var data = r.Bytes(len);
                return t == 0x63 ? Encoding.Unicode.GetString(data) : t == 0x23 ? Encoding.Latin1.GetString(data) : data;
            }
            default: throw new SqlError($"Parameter type 0x{t:X2} is not supported by the SQL stand-in.");
        }
    }

    static DateTime DateTimeValue(Reader r, int len) => len == 4
        ? new DateTime(1900, 1, 1).AddDays(r.U16()).AddMinutes(r.U16())
        : new DateTime(1900, 1, 1).AddDays(r.I32()).AddMilliseconds(Math.Round(r.I32() * 10 / 3.0));

    static decimal Money(Reader r, int len) => len == 4 ? r.I32() / 10000m : (((long)r.I32() << 32) | (uint)r.I32()) / 10000m;

    // ---- Result sets

    void WriteSet(ResultSet s, byte done)
    {
        int n = s.Names.Length;
        var max = new bool[n];
        // Column types here follow the data. A text column becomes MAX only when some value
        // exceeds 4000 characters, decimals always claim precision 38 and datetime2 always claims
        // scale 7. SQL Server reports the declared column types instead.
        for (int c = 0; c < n; c++)
            max[c] = s.Rows.Any(row => row[c] is string str && str.Length > 4000 || row[c] is byte[] b && b.Length > 8000);
        B(0x81);
        U16(n);
        for (int c = 0; c < n; c++)
        {
            I32(0);
            U16(0x0001);                                                              // nullable
            switch (s.Kinds[c])
            {
                case Kind.Int: B(0x26); B(4); break;
                case Kind.BigInt: B(0x26); B(8); break;
                case Kind.Bit: B(0x68); B(1); break;
                case Kind.Float: B(0x6D); B(8); break;
                case Kind.Decimal: B(0x6A); B(17); B(38); B(s.Scales[c]); break;
                case Kind.DateTime: B(0x6F); B(8); break;
                case Kind.DateTime2: B(0x2A); B(7); break;
                case Kind.Date: B(0x28); break;
                case Kind.Guid: B(0x24); B(16); break;
                case Kind.NVarChar: B(0xE7); U16(max[c] ? 0xFFFF : 8000); o.Write(Collation); break;
                case Kind.VarBinary: B(0xA5); U16(max[c] ? 0xFFFF : 8000); break;
            }
            var name = s.Names[c].Contains('(') ? "" : s.Names[c];                   // unnamed expression, as SQL Server
            BVarChar(name);
        }
        foreach (var row in s.Rows)
        {
            B(0xD1);
            for (int c = 0; c < n; c++) WriteValue(s.Kinds[c], s.Scales[c], max[c], row[c]);
        }
        DoneToken(done, DoneMore | DoneCount, 0xC1, s.Rows.Count);
    }

    void WriteValue(Kind k, byte scale, bool max, object v)
    {
        if (v is DBNull or null)
        {
            if (k is Kind.NVarChar or Kind.VarBinary) { if (max) I64(-1); else U16(0xFFFF); }
            else B(0);
            return;
        }
        switch (k)
        {
            case Kind.Int: B(4); I32((int)v); break;
            case Kind.BigInt: B(8); I64((long)v); break;
            case Kind.Bit: B(1); B((byte)((bool)v ? 1 : 0)); break;
            case Kind.Float: B(8); I64(BitConverter.DoubleToInt64Bits((double)v)); break;
            case Kind.Decimal: B(17); B((byte)((decimal)v < 0 ? 0 : 1)); o.Write(SqlEngine.DecimalBytes((decimal)v, scale)); break;
            case Kind.DateTime:
            {
                var d = (DateTime)v;
                B(8);
                I32((d.Date - new DateTime(1900, 1, 1)).Days);
                I32((int)Math.Min(25919999, Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)));
                break;
            }
            case Kind.DateTime2:
            {
                var d = (DateTime)v;
                B(8);
                UInt(d.TimeOfDay.Ticks, 5);
                UInt((d.Date - DateTime.MinValue).Days, 3);
                break;
            }
            case Kind.Date: B(3); UInt((((DateTime)v).Date - DateTime.MinValue).Days, 3); break;
            case Kind.Guid: B(16); o.Write(((Guid)v).ToByteArray()); break;
            default:
            {
                var data = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                if (max)
                {
                    I64(data.Length);
                    if (data.Length > 0) { I32(data.Length); o.Write(data); }
                    I32(0);                                                           // PLP terminator
                }
                else { U16(data.Length); o.Write(data); }
                break;
            }
        }
    }

    // ---- Tokens and primitives

    void DoneToken(byte token, ushort status, ushort command, long rows) { B(token); U16(status); U16(command); I64(rows); }

    void Error(string message)
    {
        if (message.Length > 4000) message = message[..4000];
        Token(0xAA, () =>
        {
            I32(50000); B(1); B(16);                                                  // number, state, class 16
            U16(message.Length); o.Write(Encoding.Unicode.GetBytes(message));
            BVarChar("SqlServerStandIn"); BVarChar(""); I32(1);
        });
    }

    void EnvChange(byte type, string value, string old) => Token(0xE3, () => { B(type); BVarChar(value); BVarChar(old); });

    /// <summary>A token with a 2-byte length before its body.</summary>
    void Token(byte id, Action body)
    {
        B(id);
        long at = o.Position;
        U16(0);
        body();
        long end = o.Position;
        o.Position = at;
        U16((int)(end - at - 2));
        o.Position = end;
    }

    void B(byte b) => o.WriteByte(b);
    void U16(int v) { Span<byte> b = stackalloc byte[2]; WriteUInt16LittleEndian(b, (ushort)v); o.Write(b); }
    void I32(int v) { Span<byte> b = stackalloc byte[4]; WriteInt32LittleEndian(b, v); o.Write(b); }
    void I64(long v) { Span<byte> b = stackalloc byte[8]; WriteInt64LittleEndian(b, v); o.Write(b); }
    void UInt(long v, int bytes) { for (int i = 0; i < bytes; i++) B((byte)(v >> (8 * i))); }
    void BVarChar(string s) { B((byte)s.Length); o.Write(Encoding.Unicode.GetBytes(s)); }
}

/// <summary>Reads little-endian values from a request payload.</summary>
sealed class Reader(byte[] b, int pos)
{
    public bool More => pos < b.Length;
    public byte Peek() => b[pos];
    public void SkipToEnd() => pos = b.Length;
    public byte Byte() => b[pos++];
    public int U16() { int v = ReadUInt16LittleEndian(b.AsSpan(pos)); pos += 2; return v; }
    public int I32() { int v = ReadInt32LittleEndian(b.AsSpan(pos)); pos += 4; return v; }
    public long I64() { long v = ReadInt64LittleEndian(b.AsSpan(pos)); pos += 8; return v; }
    public long UInt(int bytes) { long v = 0; for (int i = 0; i < bytes; i++) v |= (long)b[pos++] << (8 * i); return v; }
    public byte[] Bytes(int n) { var r = b.AsSpan(pos, n).ToArray(); pos += n; return r; }
    public string Chars(int n) => Encoding.Unicode.GetString(Bytes(n * 2));

    /// <summary>A PLP value (MAX types): total length, then chunks ending with an empty one; null if PLP_NULL.</summary>
    public byte[] Plp()
    {
        if ((ulong)I64() == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int len; (len = I32()) != 0;) ms.Write(Bytes(len));
        return ms.ToArray();
    }
}
