/*
 * Writes UTC-timestamped trace lines for messages and exceptions, following each exception's inner
 * chain, and declares structs whose memory layout is fixed by attributes.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Globalization;

internal static partial class TraceLogger
{

    public static void LogException(Exception ex, string header)
    {
      // This check comes first because ex.GetType() below would otherwise fail.
      if (ex == null) throw new ArgumentNullException("ex");
      Trace.WriteLine(string.Format(
          CultureInfo.InvariantCulture, "{0:G} {1} {2} {3} {4} {5}",
          DateTime.UtcNow, header ?? string.Empty, ex.GetType(), ex.Message, Environment.NewLine, ex.StackTrace));
      // Inner exceptions are logged recursively with a null header, which prints as empty, so a
      // chain of three exceptions writes three entries.
      if (ex.InnerException != null)
        LogException(ex.InnerException, null);
    }

    public static void LogMessage(string message)
    {
      Trace.WriteLine(string.Format(
          CultureInfo.InvariantCulture, "{0:G} {1}", DateTime.UtcNow, message));
    }
}

[StructLayout(LayoutKind.Explicit)]
internal struct OverlayValue {
    /// <summary>
    /// RawValue alone covers bytes 0–3, while all five word fields alias bytes 4–7, so writing any
    /// one of them changes the others.
    /// </summary>
    [FieldOffset(0)]
    public uint RawValue;
    [FieldOffset(4)]
    public uint LowWord;
    [FieldOffset(4)]
    public uint SecondWord;
    [FieldOffset(4)]
    public uint ThirdWord;
    [FieldOffset(4)]
    public uint FourthWord;

    /// <summary>
    /// Byte0–Byte3 overlay those same bytes 4–7 in machine byte order, and Byte4–Byte7 extend the
    /// struct to 12 bytes.
    /// </summary>
    [FieldOffset(4)]
    public byte Byte0;
    [FieldOffset(5)]
    public byte Byte1;
    [FieldOffset(6)]
    public byte Byte2;
    [FieldOffset(7)]
    public byte Byte3;
    [FieldOffset(8)]
    public byte Byte4;
    [FieldOffset(9)]
    public byte Byte5;
    [FieldOffset(10)]
    public byte Byte6;
    [FieldOffset(11)]
    public byte Byte7;

    [FieldOffset(4)]
    public uint FifthWord;
}

/// <summary>
/// Sequential layout keeps the fields in their declared order.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct BindingEntry {
    public int Id;

    public ResolvedTarget Target;

    public CallContextInfo CallContext;

    public EventHandlerRef Handler;
}

[StructLayout(LayoutKind.Sequential)]
internal struct ElementRange {
  public ElementValue Element;
  public int StartIndex;
  public int EndIndex;
}

[StructLayout(LayoutKind.Sequential)]
internal struct PositionRecord {
  public long Position;
  public OwnerHandle Owner;
  public int FirstIndex;
  public int SecondIndex;
  public int Count;
}
