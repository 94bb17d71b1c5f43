// Stand-in for SQL Server used on this machine: TDS 7.4 packet, token and data-type helpers.
// The stand-in hands all work on to PostgreSQL; this file only reads and writes the wire format
// described in the public MS-TDS specification.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Reads one TDS message (one or more packets up to the EOM status bit) as a byte stream.</summary>
sealed class TdsReader
{
    readonly Stream _net;
    readonly byte[] _hdr = new byte[8];
    byte[] _buf = new byte[8192];
    int _len, _pos;
    bool _last;
    public byte Type { get; private set; }

    public TdsReader(Stream net) { _net = net; }

    /// <summary>Reads the first packet of the next message; false when the client has closed.</summary>
    /// <summary>Status byte of the first packet of the current message (EOM, RESETCONNECTION, ...).</summary>
    public byte Status { get; private set; }

    public bool NextMessage()
    {
        if (!ReadPacket()) return false;
        Status = _hdr[1];
        return true;
    }

    bool ReadPacket()
    {
        if (!Fill(_hdr, 8)) return false;
        Type = _hdr[0];
        _last = (_hdr[1] & 0x01) != 0;
        int len = BinaryPrimitives.ReadUInt16BigEndian(_hdr.AsSpan(2)) - 8;
        if (len < 0) throw new IOException("bad TDS packet length");
        if (_buf.Length < len) _buf = new byte[len];
        if (!Fill(_buf, len)) throw new IOException("connection closed inside a packet");
        _len = len; _pos = 0;
        return true;
    }

    bool Fill(byte[] b, int n)
    {
        int got = 0;
        while (got < n)
        {
            int r = _net.Read(b, got, n - got);
            if (r <= 0) { if (got == 0) return false; throw new IOException("connection closed"); }
            got += r;
        }
        return true;
    }

    public bool AtEnd
    {
        get
        {
            while (_pos >= _len) { if (_last) return true; ReadPacket(); }
            return false;
        }
    }

    public byte ReadByte()
    {
        while (_pos >= _len)
        {
            if (_last) throw new EndOfStreamException("read past end of TDS message");
            ReadPacket();
        }
        return _buf[_pos++];
    }

    public void Read(Span<byte> dst)
    {
        int done = 0;
        while (done < dst.Length)
        {
            while (_pos >= _len)
            {
                if (_last) throw new EndOfStreamException("read past end of TDS message");
                ReadPacket();
            }
            int n = Math.Min(dst.Length - done, _len - _pos);
            _buf.AsSpan(_pos, n).CopyTo(dst.Slice(done));
            _pos += n; done += n;
        }
    }

    public byte[] ReadBytes(int n) { var b = new byte[n]; Read(b); return b; }
    public ushort ReadUInt16() { Span<byte> b = stackalloc byte[2]; Read(b); return BinaryPrimitives.ReadUInt16LittleEndian(b); }
    public int ReadInt32() { Span<byte> b = stackalloc byte[4]; Read(b); return BinaryPrimitives.ReadInt32LittleEndian(b); }
    public uint ReadUInt32() { Span<byte> b = stackalloc byte[4]; Read(b); return BinaryPrimitives.ReadUInt32LittleEndian(b); }
    public ulong ReadUInt64() { Span<byte> b = stackalloc byte[8]; Read(b); return BinaryPrimitives.ReadUInt64LittleEndian(b); }
    public string ReadUcs2(int chars) => Encoding.Unicode.GetString(ReadBytes(chars * 2));
    public string ReadBVarChar() => ReadUcs2(ReadByte());
    public string ReadUsVarChar() => ReadUcs2(ReadUInt16());

    public byte[] ReadToEnd()
    {
        var ms = new MemoryStream();
        while (!AtEnd) { ms.Write(_buf, _pos, _len - _pos); _pos = _len; }
        return ms.ToArray();
    }

    /// <summary>Skips the ALL_HEADERS block at the start of SQL batch, RPC and transaction requests.</summary>
    public void SkipAllHeaders()
    {
        uint total = ReadUInt32();
        // The headers, such as the transaction descriptor, are skipped unread, whereas SQL Server
        // reads them and uses the descriptor to tie the request to an open transaction.
        if (total >= 4) ReadBytes((int)total - 4);
    }
}

/// <summary>Buffers an outgoing TDS message and sends it as packets of the negotiated size.</summary>
sealed class TdsWriter
{
    readonly Stream _net;
    public int PacketSize = 4096;
    byte _type = 0x04;
    byte _packetId = 1;
    readonly MemoryStream _ms = new();

    public TdsWriter(Stream net) { _net = net; }

    public void Begin(byte type) { _type = type; _ms.SetLength(0); _packetId = 1; }

    public void WriteByte(byte b) => _ms.WriteByte(b);
    public void Write(ReadOnlySpan<byte> b) => _ms.Write(b);
    public void WriteUInt16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); Write(b); }
    public void WriteInt32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); Write(b); }
    public void WriteUInt32(uint v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, v); Write(b); }
    public void WriteInt64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); Write(b); }
    public void WriteUInt64(ulong v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(b, v); Write(b); }
    public void WriteUcs2(string s) => Write(Encoding.Unicode.GetBytes(s ?? ""));
    public void WriteBVarChar(string s) { s ??= ""; WriteByte((byte)s.Length); WriteUcs2(s); }
    public void WriteUsVarChar(string s) { s ??= ""; WriteUInt16(s.Length); WriteUcs2(s); }

    /// <summary>Sends full packets while a large response is still being built.</summary>
    public void FlushPartial()
    {
        int body = PacketSize - 8;
        if (_ms.Length < body * 4L) return;
        var data = _ms.GetBuffer();
        int len = (int)_ms.Length, off = 0;
        while (len - off > body) { SendPacket(data, off, body, false); off += body; }
        var rest = data.AsSpan(off, len - off).ToArray();
        _ms.SetLength(0); _ms.Write(rest);
    }

    /// <summary>Sends what is left, the last packet carrying the end-of-message status.</summary>
    public void End()
    {
        int body = PacketSize - 8;
        var data = _ms.GetBuffer();
        int len = (int)_ms.Length, off = 0;
        while (len - off > body) { SendPacket(data, off, body, false); off += body; }
        SendPacket(data, off, len - off, true);
        _net.Flush();
        _ms.SetLength(0);
    }

    void SendPacket(byte[] data, int off, int n, bool last)
    {
        var hdr = new byte[8];
        // Header bytes 4 and 5 (SPID) and byte 7 (window) stay zero here, whereas SQL Server
        // writes the session's SPID into the headers of the packets it sends.
        hdr[0] = _type; hdr[1] = (byte)(last ? 1 : 0);
        BinaryPrimitives.WriteUInt16BigEndian(hdr.AsSpan(2), (ushort)(n + 8));
        hdr[6] = _packetId++;
        _net.Write(hdr, 0, 8);
        _net.Write(data, off, n);
    }

    // ---- tokens ----
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneInXact = 0x04, DoneCount = 0x10, DoneAttn = 0x20;

    public void Done(byte token, ushort status, ushort curCmd, long rows)
    {
        WriteByte(token); WriteUInt16(status); WriteUInt16(curCmd); WriteInt64(rows);
    }

    public void EnvChange(byte type, string newV, string oldV)
    {
        var nb = Encoding.Unicode.GetBytes(newV); var ob = Encoding.Unicode.GetBytes(oldV);
        WriteByte(0xE3); WriteUInt16(3 + nb.Length + ob.Length);
        WriteByte(type); WriteByte((byte)newV.Length); Write(nb); WriteByte((byte)oldV.Length); Write(ob);
    }

    public void EnvChangeBytes(byte type, byte[] newV, byte[] oldV)
    {
        WriteByte(0xE3); WriteUInt16(3 + newV.Length + oldV.Length);
        WriteByte(type); WriteByte((byte)newV.Length); Write(newV); WriteByte((byte)oldV.Length); Write(oldV);
    }

    public void Message(bool error, int number, byte state, byte cls, string text, string server, string proc, int line)
    {
        text ??= "";
        if (text.Length > 4000) text = text.Substring(0, 4000);
        int len = 4 + 1 + 1 + 2 + text.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4;
        WriteByte(error ? (byte)0xAA : (byte)0xAB); WriteUInt16(len);
        WriteInt32(number); WriteByte(state); WriteByte(cls);
        WriteUsVarChar(text); WriteBVarChar(server); WriteBVarChar(proc); WriteInt32(line);
    }
}

/// <summary>TDS TYPE_INFO as read from a client (RPC parameters, bulk-load metadata) or made for results.</summary>
sealed class TypeInfo
{
    public byte Type;          // TDS type byte
    public int MaxLen;         // length field of TYPE_INFO (bytes); 0xFFFF for (max) types
    public byte Precision, Scale;
    public byte[] Collation;   // 5 bytes for character types
    public bool IsPlp => MaxLen == 0xFFFF && (Type == 0xA5 || Type == 0xA7 || Type == 0xE7 || Type == 0xAD || Type == 0xAF || Type == 0xEF);

    public const byte IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, MoneyN = 0x6E,
        DateTimeN = 0x6F, DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A, DateTimeOffsetN = 0x2B, Guid = 0x24,
        BigVarBin = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF,
        Text = 0x23, NText = 0x63, Image = 0x22;

    /// <summary>The collation announced at login: SQL_Latin1_General_CP1_CI_AS unless --lcid says otherwise.</summary>
    public static byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public static TypeInfo NVarCharMax() => new() { Type = NVarChar, MaxLen = 0xFFFF, Collation = DefaultCollation };

    public static TypeInfo Read(TdsReader r, bool inColMetadata, bool skipZeros = false)
    {
        var t = new TypeInfo { Type = r.ReadByte() };
        while (skipZeros && t.Type == 0) t.Type = r.ReadByte();
        switch (t.Type)
        {
            case 0x1F: t.MaxLen = 0; break;                     // NULLTYPE
            case 0x30: case 0x32: t.MaxLen = 1; break;          // tinyint, bit
            case 0x34: t.MaxLen = 2; break;                     // smallint
            case 0x38: case 0x3A: case 0x3B: case 0x7A: t.MaxLen = 4; break; // int, smalldatetime, real, smallmoney
            case 0x3C: case 0x3D: case 0x3E: case 0x7F: t.MaxLen = 8; break; // money, datetime, float, bigint
            case Guid: case IntN: case BitN: case FltN: case MoneyN: case DateTimeN:
            case 0x2F: case 0x27: case 0x2D: case 0x25:       // legacy char/varchar/binary/varbinary
                t.MaxLen = r.ReadByte();
                if (t.Type == 0x2F || t.Type == 0x27) t.Collation = r.ReadBytes(5);
                break;
            case DecimalN: case NumericN: case 0x37: case 0x3F:
                t.MaxLen = r.ReadByte(); t.Precision = r.ReadByte(); t.Scale = r.ReadByte(); break;
            case DateN: t.MaxLen = 3; break;
            case TimeN: case DateTime2N: case DateTimeOffsetN: t.Scale = r.ReadByte(); break;
            case BigVarBin: case BigBinary: t.MaxLen = r.ReadUInt16(); break;
            case BigVarChar: case BigChar: case NVarChar: case NChar:
                t.MaxLen = r.ReadUInt16(); t.Collation = r.ReadBytes(5); break;
            case Text: case NText: case Image:
                t.MaxLen = (int)r.ReadUInt32();
                if (t.Type != Image) t.Collation = r.ReadBytes(5);
                if (inColMetadata) { int parts = r.ReadByte(); for (int i = 0; i < parts; i++) r.ReadUsVarChar(); }
                break;
            default:
                // Type bytes outside this switch raise NotSupportedException here, whereas SQL
                // Server accepts them in RPC parameters. Examples are sql_variant (0x62), xml
                // (0xF1), user-defined types (0xF0) and table-valued parameters (0xF3).
                throw new NotSupportedException($"TDS data type 0x{t.Type:X2} is not supported by the stand-in");
        }
        return t;
    }

    public void Write(TdsWriter w)
    {
        w.WriteByte(Type);
        switch (Type)
        {
            case Guid: case IntN: case BitN: case FltN: case MoneyN: case DateTimeN: w.WriteByte((byte)MaxLen); break;
            case DecimalN: case NumericN: w.WriteByte((byte)MaxLen); w.WriteByte(Precision); w.WriteByte(Scale); break;
            case DateN: break;
            case TimeN: case DateTime2N: case DateTimeOffsetN: w.WriteByte(Scale); break;
            case BigVarBin: case BigBinary: w.WriteUInt16(MaxLen); break;
            case BigVarChar: case BigChar: case NVarChar: case NChar:
                w.WriteUInt16(MaxLen); w.Write(Collation ?? DefaultCollation); break;
            // Fixed-length types such as int (0x38) throw here, and so do Text, NText and Image;
            // SQL Server also sends these in COLMETADATA. Only the nullable and variable-length
            // types listed above can be described to the client.
            default: throw new NotSupportedException($"cannot send TDS type 0x{Type:X2}");
        }
    }

    // ---------- values: client -> stand-in ----------

    static readonly DateTime Epoch1900 = new(1900, 1, 1);

    public object ReadValue(TdsReader r)
    {
        switch (Type)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: return (byte)r.ReadByte();
            case 0x32: return r.ReadByte() != 0;
            case 0x34: return (short)r.ReadUInt16();
            case 0x38: return r.ReadInt32();
            case 0x7F: return (long)r.ReadUInt64();
            case 0x3B: return BitConverter.Int32BitsToSingle(r.ReadInt32());
            case 0x3E: return BitConverter.Int64BitsToDouble((long)r.ReadUInt64());
            case 0x3D: return ReadDateTime(r, 8);
            case 0x3A: return ReadDateTime(r, 4);
            case 0x3C: return ReadMoney(r, 8);
            case 0x7A: return ReadMoney(r, 4);
        }
        if (IsPlp) return ReadPlp(r);
        int len;
        switch (Type)
        {
            case BigVarBin: case BigBinary: case BigVarChar: case BigChar: case NVarChar: case NChar:
                len = r.ReadUInt16(); if (len == 0xFFFF) return DBNull.Value; break;
            case Text: case NText: case Image:
                len = r.ReadInt32(); if (len == -1) return DBNull.Value; break;
            default:
                len = r.ReadByte(); if (len == 0) return DBNull.Value; break;
        }
        switch (Type)
        {
            case IntN:
                return len switch { 1 => (object)(byte)r.ReadByte(), 2 => (short)r.ReadUInt16(), 4 => r.ReadInt32(), _ => (long)r.ReadUInt64() };
            case BitN: return r.ReadByte() != 0;
            case FltN: return len == 4 ? BitConverter.Int32BitsToSingle(r.ReadInt32()) : BitConverter.Int64BitsToDouble((long)r.ReadUInt64());
            case MoneyN: return ReadMoney(r, len);
            case DateTimeN: return ReadDateTime(r, len);
            case DecimalN: case NumericN: case 0x37: case 0x3F: return ReadDecimal(r, len, Scale);
            case Guid: return new System.Guid(r.ReadBytes(16));
            case DateN: return ReadDate(r);
            case TimeN: return ReadTime(r, len);
            case DateTime2N: { var t = ReadTime(r, len - 3); return ReadDate(r).Add(t); }
            case DateTimeOffsetN:
                {
                    var t = ReadTime(r, len - 5); var d = ReadDate(r).Add(t); short off = (short)r.ReadUInt16();
                    return new DateTimeOffset(d, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(off));
                }
            case BigVarBin: case BigBinary: case 0x2D: case 0x25: case Image: return r.ReadBytes(len);
            case NVarChar: case NChar: case NText: return Encoding.Unicode.GetString(r.ReadBytes(len));
            case BigVarChar: case BigChar: case 0x2F: case 0x27: case Text: return CodePage(Collation).GetString(r.ReadBytes(len));
        }
        throw new NotSupportedException($"TDS data type 0x{Type:X2}");
    }

    object ReadPlp(TdsReader r)
    {
        ulong total = r.ReadUInt64();
        if (total == ulong.MaxValue) return DBNull.Value;
        var ms = new MemoryStream();
        while (true)
        {
            uint chunk = r.ReadUInt32();
            if (chunk == 0) break;
            ms.Write(r.ReadBytes((int)chunk));
        }
        var b = ms.ToArray();
        return Type switch
        {
            NVarChar or NChar => Encoding.Unicode.GetString(b),
            BigVarChar or BigChar => CodePage(Collation).GetString(b),
            _ => b
        };
    }

    static object ReadMoney(TdsReader r, int len)
    {
        long v = len == 4 ? r.ReadInt32() : ((long)r.ReadInt32() << 32) | r.ReadUInt32();
        return v / 10000m;
    }

    static DateTime ReadDateTime(TdsReader r, int len)
    {
        if (len == 4) { int days = r.ReadUInt16(); int mins = r.ReadUInt16(); return Epoch1900.AddDays(days).AddMinutes(mins); }
        int d = r.ReadInt32(); uint ticks = r.ReadUInt32();
        return Epoch1900.AddDays(d).AddMilliseconds(Math.Round(ticks * 10 / 3.0));   // 1/300 s, rounded to ms like SqlClient
    }

    static DateTime ReadDate(TdsReader r)
    {
        var b = r.ReadBytes(3);
        return DateTime.MinValue.AddDays(b[0] | (b[1] << 8) | (b[2] << 16));
    }

    TimeSpan ReadTime(TdsReader r, int len)
    {
        var b = r.ReadBytes(len); long v = 0;
        for (int i = len - 1; i >= 0; i--) v = (v << 8) | b[i];
        for (int i = Scale; i < 7; i++) v *= 10;
        return new TimeSpan(v);
    }

    static decimal ReadDecimal(TdsReader r, int len, byte scale)
    {
        bool pos = r.ReadByte() == 1;
        var mag = new System.Numerics.BigInteger(r.ReadBytes(len - 1), isUnsigned: true, isBigEndian: false);
        // Magnitudes wider than decimal's 96 bits, or scales above 28, lose their lowest digits
        // through truncating division by 10, whereas SQL Server keeps up to 38 digits. For
        // example, a value with scale 30 comes back with scale 28 and its last two digits dropped.
        while (scale > 28 || mag > (System.Numerics.BigInteger)decimal.MaxValue) { mag /= 10; scale--; }
        var d = (decimal)mag;
        d = new decimal(decimal.GetBits(d)[0], decimal.GetBits(d)[1], decimal.GetBits(d)[2], !pos, scale);
        return d;
    }

    public static Encoding CodePage(byte[] collation)
    {
        if (collation == null) return Encoding.Latin1;
        if ((collation[3] & 0x04) != 0) return Encoding.UTF8; // UTF-8 collation flag
        int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
        // Only the LCID picks the code page, and LCIDs not listed fall back to 1252. The sort ID
        // in the fifth byte is ignored, whereas SQL Server derives the code page from the whole
        // collation, sort ID included.
        int cp = (lcid & 0xFFFF) switch
        {
            0x0804 or 0x1004 => 936, 0x0404 or 0x0C04 or 0x1404 => 950, 0x0411 => 932, 0x0412 => 949,
            0x0419 or 0x0422 or 0x0423 => 1251, 0x0408 => 1253, 0x041F => 1254, 0x040D => 1255, 0x0401 => 1256,
            0x0405 or 0x040E or 0x0415 or 0x0418 or 0x041A or 0x041B or 0x0424 => 1250, 0x041E => 874, _ => 1252
        };
        // On .NET Core and later, these code pages, 1252 included, are available only after an
        // encoding provider such as CodePagesEncodingProvider is registered. Without one,
        // GetEncoding throws and Latin1 is used instead of the collation's code page.
        try { return Encoding.GetEncoding(cp); } catch { return Encoding.Latin1; }
    }

    // ---------- values: stand-in -> client ----------

    /// <summary>Writes a value (or NULL) in the format of this TYPE_INFO, as used in ROW and RETURNVALUE.</summary>
    public void WriteValue(TdsWriter w, object v)
    {
        bool isNull = v == null || v is DBNull;
        if (IsPlp)
        {
            if (isNull) { w.WriteUInt64(ulong.MaxValue); return; }
            byte[] b = Type == NVarChar || Type == NChar ? Encoding.Unicode.GetBytes(AsString(v))
                     : Type == BigVarChar || Type == BigChar ? CodePage(Collation).GetBytes(AsString(v)) : AsBytes(v);
            w.WriteUInt64((ulong)b.Length);
            if (b.Length > 0) { w.WriteUInt32((uint)b.Length); w.Write(b); }
            w.WriteUInt32(0);
            return;
        }
        switch (Type)
        {
            case BigVarBin: case BigBinary: case BigVarChar: case BigChar: case NVarChar: case NChar:
                {
                    if (isNull) { w.WriteUInt16(0xFFFF); return; }
                    byte[] b = Type == NVarChar || Type == NChar ? Encoding.Unicode.GetBytes(AsString(v))
                             : Type == BigVarChar || Type == BigChar ? CodePage(Collation).GetBytes(AsString(v)) : AsBytes(v);
                    if (b.Length > MaxLen) Array.Resize(ref b, MaxLen);
                    w.WriteUInt16(b.Length); w.Write(b); return;
                }
        }
        if (isNull) { w.WriteByte(0); return; }
        switch (Type)
        {
            case IntN:
                {
                    long l = Convert.ToInt64(v);
                    w.WriteByte((byte)MaxLen);
                    if (MaxLen == 1) w.WriteByte((byte)l); else if (MaxLen == 2) w.WriteUInt16((ushort)(short)l);
                    else if (MaxLen == 4) w.WriteInt32((int)l); else w.WriteInt64(l);
                    return;
                }
            case BitN: w.WriteByte(1); w.WriteByte(Convert.ToBoolean(v) ? (byte)1 : (byte)0); return;
            case FltN:
                if (MaxLen == 4) { w.WriteByte(4); w.WriteInt32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v))); }
                else { w.WriteByte(8); w.WriteInt64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v))); }
                return;
            case MoneyN:
                {
                    long m = (long)Math.Round(Convert.ToDecimal(v) * 10000m);
                    if (MaxLen == 4) { w.WriteByte(4); w.WriteInt32((int)m); }
                    else { w.WriteByte(8); w.WriteInt32((int)(m >> 32)); w.WriteUInt32((uint)m); }
                    return;
                }
            case DecimalN: case NumericN: WriteDecimal(w, Convert.ToDecimal(v)); return;
            case DateTimeN:
                {
                    var d = AsDateTime(v);
                    if (d < new DateTime(1753, 1, 1)) d = new DateTime(1753, 1, 1);
                    if (MaxLen == 4)
                    {
                        w.WriteByte(4); w.WriteUInt16((int)(d.Date - Epoch1900).TotalDays); w.WriteUInt16((int)d.TimeOfDay.TotalMinutes);
                        return;
                    }
                    int days = (int)Math.Floor((d.Date - Epoch1900).TotalDays);
                    long ticks300 = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / 10_000_000.0);
                    if (ticks300 >= 300L * 86400) { days++; ticks300 = 0; }
                    w.WriteByte(8); w.WriteInt32(days); w.WriteUInt32((uint)ticks300);
                    return;
                }
            case DateN: { w.WriteByte(3); WriteDate(w, AsDateTime(v)); return; }
            case TimeN:
                {
                    var t = v is TimeSpan ts ? ts : AsDateTime(v).TimeOfDay;
                    int n = TimeLen(); w.WriteByte((byte)n); WriteTime(w, t, n); return;
                }
            case DateTime2N:
                {
                    var d = AsDateTime(v); int n = TimeLen();
                    w.WriteByte((byte)(n + 3)); WriteTime(w, d.TimeOfDay, n); WriteDate(w, d); return;
                }
            case DateTimeOffsetN:
                {
                    var o = v is DateTimeOffset dto ? dto : new DateTimeOffset(AsDateTime(v), TimeSpan.Zero);
                    var u = o.UtcDateTime; int n = TimeLen();
                    w.WriteByte((byte)(n + 5)); WriteTime(w, u.TimeOfDay, n); WriteDate(w, u); w.WriteUInt16((ushort)(short)o.Offset.TotalMinutes);
                    return;
                }
            case Guid:
                {
                    var g = v is System.Guid gg ? gg : System.Guid.Parse(v.ToString());
                    w.WriteByte(16); w.Write(g.ToByteArray()); return;
                }
        }
        throw new NotSupportedException($"cannot send TDS type 0x{Type:X2}");
    }

    int TimeLen() => Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;

    void WriteTime(TdsWriter w, TimeSpan t, int n)
    {
        long v = t.Ticks; for (int i = Scale; i < 7; i++) v /= 10;
        for (int i = 0; i < n; i++) { w.WriteByte((byte)v); v >>= 8; }
    }

    static void WriteDate(TdsWriter w, DateTime d)
    {
        int days = (int)(d.Date - DateTime.MinValue).TotalDays;
        w.WriteByte((byte)days); w.WriteByte((byte)(days >> 8)); w.WriteByte((byte)(days >> 16));
    }

    void WriteDecimal(TdsWriter w, decimal d)
    {
        d = Math.Round(d, Math.Min((int)Scale, 28), MidpointRounding.AwayFromZero);
        var digits = Math.Abs(d).ToString("F" + Scale, System.Globalization.CultureInfo.InvariantCulture).Replace(".", "");
        var mag = System.Numerics.BigInteger.Parse(digits).ToByteArray(isUnsigned: true, isBigEndian: false);
        int n = MaxLen - 1;
        w.WriteByte((byte)MaxLen); w.WriteByte(d < 0 ? (byte)0 : (byte)1);
        var buf = new byte[n]; Array.Copy(mag, buf, Math.Min(mag.Length, n)); w.Write(buf);
    }

    static string AsString(object v) => v switch
    {
        string s => s,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", System.Globalization.CultureInfo.InvariantCulture),
        bool b => b ? "1" : "0",
        IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => v.ToString()
    };

    static byte[] AsBytes(object v) => v is byte[] b ? b : v is System.Guid g ? g.ToByteArray() : Encoding.UTF8.GetBytes(v.ToString());

    static DateTime AsDateTime(object v) => v switch
    {
        DateTime d => d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d,
        DateTimeOffset o => o.LocalDateTime,
        DateOnly d => d.ToDateTime(TimeOnly.MinValue),
        TimeOnly t => new DateTime(1900, 1, 1).Add(t.ToTimeSpan()),
        TimeSpan t => new DateTime(1900, 1, 1).Add(t),
        string s => DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture),
        _ => Convert.ToDateTime(v)
    };

    /// <summary>A short type name used in error messages and INSERT BULK parsing.</summary>
    public override string ToString() => $"0x{Type:X2}({MaxLen})";
}
