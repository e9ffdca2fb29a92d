/*
 * Builds, encodes, parses and reads FIX tag=value messages. Fields live in one ordered list of
 * tag/value pairs that Set, Get and Remove search linearly. BodyLength and CheckSum are never
 * stored: Encode computes both, and Parse checks them and then drops them. Read frames one message
 * from a stream by its declared body length and passes the text to Parse, so both paths get the
 * same checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
  /// <summary>
  /// A FIX 4.2 tag=value message. Fields keep the order they were set in; encoding puts
  /// BeginString, BodyLength and MsgType first and the CheckSum last.
  /// </summary>
  public class FixMessage : IL2Message
  {
    public const char SOH = '\x01';
    public const string DefaultBeginString = "FIX.4.2";

    /// <summary>
    /// One encoding serves the 9= byte count, the checksum and ToBytes, so all three agree on the
    /// bytes sent.
    /// </summary>
    private static readonly Encoding s_encoding = Encoding.UTF8;
    /// <summary>
    /// A list rather than a dictionary, so fields are encoded in the order they were first set;
    /// replacing a value keeps its position.
    /// </summary>
    private readonly List<KeyValuePair<int, string>> m_fields = new List<KeyValuePair<int, string>>();

    public FixMessage()
    {
    }

    public FixMessage(string msgType)
    {
      // BeginString is set first; MsgType's position in the list does not matter, because Encode
      // always writes it right after BodyLength.
      Set(FixTag.BeginString, DefaultBeginString);
      Set(FixTag.MsgType, msgType);
    }

    /// <summary>The field's value, or an empty string when the message lacks it.</summary>
    public string Get(FixTag tag)
    {
      string value;
      return TryGet(tag, out value) ? value : string.Empty;
    }

    public bool TryGet(FixTag tag, out string value)
    {
      int index = IndexOf((int)tag);
      // On a miss the out value is null, while Get turns that into an empty string.
      value = index < 0 ? null : m_fields[index].Value;
      return index >= 0;
    }

    public bool Exists(FixTag tag)
    {
      return IndexOf((int)tag) >= 0;
    }

    public void Set(FixTag tag, string value)
    {
      // Dropping these means no stored value can ever disagree with the body that Encode measures.
      if (tag == FixTag.BodyLength || tag == FixTag.CheckSum)
        return; // computed when encoding
      // A SOH inside a value would split it into extra fields on the wire. A null value is stored
      // as an empty string.
      if (value != null && value.IndexOf(SOH) >= 0)
        throw new ArgumentException("A FIX value cannot hold the field separator", "value");
      int index = IndexOf((int)tag);
      var field = new KeyValuePair<int, string>((int)tag, value ?? string.Empty);
      if (index < 0)
        m_fields.Add(field);
      else
        m_fields[index] = field;
    }

    public void Set(FixTag tag, double value)
    {
      // Round-trip format in the invariant culture, so GetDouble reads back the same double. For
      // example, 0.1 is written as "0.1".
      Set(tag, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public double GetDouble(FixTag tag)
    {
      double value;
      string text;
      if (TryGet(tag, out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        return value;
      // NaN stands both for a missing field and for text that is not a number.
      return double.NaN;
    }

    public void Remove(FixTag tag)
    {
      int index = IndexOf((int)tag);
      if (index >= 0)
        m_fields.RemoveAt(index);
    }

    private int IndexOf(int tag)
    {
      for (int i = 0; i < m_fields.Count; i++)
        if (m_fields[i].Key == tag)
          return i;
      return -1;
    }

    /// <summary>The message on the wire: 8=..|9=body length|35=..|...|10=checksum|.</summary>
    public string Encode()
    {
      var body = new StringBuilder();
      // MsgType always opens the body, even when it was never set; in that case it is written as
      // "35=" with no value.
      body.Append((int)FixTag.MsgType).Append('=').Append(Get(FixTag.MsgType)).Append(SOH);
      foreach (var field in m_fields)
      {
        if (field.Key == (int)FixTag.BeginString || field.Key == (int)FixTag.MsgType)
          continue;
        body.Append(field.Key).Append('=').Append(field.Value).Append(SOH);
      }
      string beginString = Exists(FixTag.BeginString) ? Get(FixTag.BeginString) : DefaultBeginString;
      string bodyText = body.ToString();
      // BodyLength counts the bytes from just after its own SOH up to and including the SOH before
      // 10=. For example, a body of "35=0|" (5 bytes) gives "8=FIX.4.2|9=5|".
      string head = "8=" + beginString + SOH + "9=" + s_encoding.GetByteCount(bodyText) + SOH;
      string text = head + bodyText;
      // The checksum covers the header and body; "000" pads it to three digits, so a sum of 7 is
      // written "10=007".
      return text + "10=" + CheckSum(text).ToString("000") + SOH;
    }

    public byte[] ToBytes()
    {
      return s_encoding.GetBytes(Encode());
    }

    public override string ToString()
    {
      return Encode().Replace(SOH, '|');
    }

    /// <summary>Sum of the bytes modulo 256, as FIX computes it.</summary>
    public static int CheckSum(string text)
    {
      int sum = 0;
      // Bytes add as unsigned values. For example, bytes totalling 1030 give 1030 % 256 = 6.
      foreach (byte b in s_encoding.GetBytes(text))
        sum += b;
      return sum % 256;
    }

    /// <summary>Reads one message from its wire form; a wrong body length or checksum is refused.</summary>
    public static FixMessage Parse(string text)
    {
      if (text == null || !text.StartsWith("8=", StringComparison.Ordinal))
        throw new FormatException("A FIX message starts with BeginString (8=)");
      // The search runs backwards from the next-to-last character, so it finds the last SOH
      // followed by "10=" before the closing SOH.
      int trailer = text.LastIndexOf(SOH + "10=", text.Length - 2, StringComparison.Ordinal);
      if (trailer < 0 || text[text.Length - 1] != SOH)
        throw new FormatException("A FIX message ends with CheckSum (10=)");
      // checkedPart ends with the SOH before 10=, which is exactly the span Encode summed.
      string checkedPart = text.Substring(0, trailer + 1);
      // The digits start four characters after trailer (past SOH, '1', '0', '=') and stop before
      // the final SOH.
      string sumText = text.Substring(trailer + 4, text.Length - trailer - 5);
      int sum;
      if (!int.TryParse(sumText, NumberStyles.None, CultureInfo.InvariantCulture, out sum) || sum != CheckSum(checkedPart))
        throw new FormatException("FIX checksum mismatch");

      var msg = new FixMessage();
      string[] fields = checkedPart.Split(new[] { SOH }, StringSplitOptions.RemoveEmptyEntries);
      int bodyStart = -1;
      int declaredLength = -1;
      int position = 0;
      for (int i = 0; i < fields.Length; i++)
      {
        int eq = fields[i].IndexOf('=');
        int tag;
        if (eq <= 0 || !int.TryParse(fields[i].Substring(0, eq), NumberStyles.None, CultureInfo.InvariantCulture, out tag))
          throw new FormatException("Bad FIX field: " + fields[i]);
        // position counts the characters consumed, each SOH included, so right after the 9= field
        // it is the index where the body begins.
        position += fields[i].Length + 1;
        if (tag == (int)FixTag.BodyLength)
        {
          // Only index 1 is accepted, directly after BeginString, matching the layout Encode
          // writes.
          if (i != 1 || !int.TryParse(fields[i].Substring(eq + 1), NumberStyles.None, CultureInfo.InvariantCulture, out declaredLength))
            throw new FormatException("BodyLength (9=) must be the second field");
          bodyStart = position;
          continue;
        }
        // BeginString and MsgType are kept as ordinary fields. A repeated tag adds another entry,
        // and Get returns the first one.
        msg.m_fields.Add(new KeyValuePair<int, string>(tag, fields[i].Substring(eq + 1)));
      }
      if (bodyStart < 0 || s_encoding.GetByteCount(checkedPart.Substring(bodyStart)) != declaredLength)
        throw new FormatException("FIX body length mismatch");
      return msg;
    }

    /// <summary>
    /// Reads the next message from a stream (blocking); null at the end of the stream.
    /// Framing follows the header: 8=...|9=N| then N bytes of body, then 10=nnn|.
    /// </summary>
    public static FixMessage Read(Stream stream)
    {
      var head = new List<byte>();
      int sohCount = 0;
      // The header is read byte by byte up to the second SOH, which covers "8=...|9=N|".
      while (sohCount < 2)
      {
        int b = stream.ReadByte();
        if (b < 0)
          return null;
        head.Add((byte)b);
        if (b == SOH)
          sohCount++;
        if (head.Count > 64)
          throw new FormatException("FIX header too long");
      }
      string headText = s_encoding.GetString(head.ToArray());
      int lengthStart = headText.IndexOf(SOH + "9=", StringComparison.Ordinal);
      int bodyLength;
      // The 9= digits run from after "SOH9=" to the final SOH and must lie between 0 and 1 << 20
      // (1,048,576).
      if (lengthStart < 0 || !int.TryParse(headText.Substring(lengthStart + 3, headText.Length - lengthStart - 4),
        NumberStyles.None, CultureInfo.InvariantCulture, out bodyLength) || bodyLength < 0 || bodyLength > 1 << 20)
        throw new FormatException("Bad FIX header: " + headText.Replace(SOH, '|'));
      // The 7 extra bytes are "10=" plus three checksum digits plus SOH, the width Encode always
      // writes.
      var rest = new byte[bodyLength + 7]; // body + "10=nnn" + SOH
      int read = 0;
      while (read < rest.Length)
      {
        int n = stream.Read(rest, read, rest.Length - read);
        // A stream that ends in mid-message gives null, the same as a clean end.
        if (n <= 0)
          return null;
        read += n;
      }
      // Parse verifies the checksum and body length of the framed text.
      return Parse(headText + s_encoding.GetString(rest));
    }
  }
}
