/*
 * Holds an ordered list of type-length-value entries, filled through the Add methods or by parsing
 * a byte array, and serialises it back. Each entry goes out as a type byte, a length byte and the
 * payload. The typed readers fetch entries by position and return null when the position is past
 * the end or the type doesn't match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Utils {
  public class TlvUtil {
    List<TlvEntry> list = new List<TlvEntry>();
    public int Count { get { return this.list.Count; } }

    public void Add(TlvEntry entry) {
      this.list.Add(entry);
    }

    public void AddText(string text) {
      this.list.Add((new TlvText(text)).GetEntry());
    }

    public void AddNumber(int? number) {
      this.list.Add((new TlvNumber(number)).GetEntry());
    }

    public void AddNumber(int? number, int valueLength) {
      this.list.Add((new TlvNumber(number, valueLength)).GetEntry());
    }

    public TlvEntry Get(int index) {
      if (index < this.list.Count) {
        return this.list[index];
      } else {
        return null;
      }
    }

    /// <summary>
    /// The first entry of the given type, or null when there is none.
    /// </summary>
    public TlvEntry Get(TlvType_t type) {
      return this.list.FirstOrDefault(e => e.type == type);
    }

    public int? GetNumber(int index) {
      if (index < this.list.Count) {
        TlvEntry entry = this.list[index];
        if (entry.type == TlvType_t.Number_e) {
          return TlvNumber.FromArray(entry.data).value;
        }
      }
      return null;
    }

    public string GetText(int index) {
      if (index < this.list.Count) {
        TlvEntry entry = this.list[index];
        if (entry.type == TlvType_t.Text_e) {
          return TlvText.FromArray(entry.data).value;
        }
      }
      return null;
    }

    public byte[] ToArray() {
      List<byte> buffer = new List<byte>();
      this.list.ForEach(t => {
        buffer.Add((byte)t.type);
        buffer.Add(t.length);
        buffer.AddRange(t.data);
      });
      return buffer.ToArray();
    }

    /// <summary>
    /// Moves readPos past the type byte, the length byte and the payload. If the buffer is shorter
    /// than the length claims, Array.Copy throws after readPos has already passed the header.
    /// </summary>
    public static TlvEntry SingleEntryFromArray(byte[] buffer, ref int readPos) {
      TlvEntry entry = new TlvEntry();
      entry.type = (TlvType_t)buffer[readPos++];
      entry.length = buffer[readPos++];
      entry.data = new byte[entry.length];
      Array.Copy(buffer, readPos, entry.data, 0, entry.length);
      readPos += entry.length;
      return entry;
    }

    /// <summary>
    /// Appends to any entries already held and stops once fewer than two bytes remain: {01 02 05 00
    /// 00} yields one number entry, 5 on a little-endian machine, and the last byte is ignored. On
    /// a failure it returns false but keeps the entries read before it.
    /// </summary>
    public bool FromArray(byte[] buffer) {
      bool result = false;
      try {
        int readPos = 0;
        while (readPos + 1 < buffer.Length) {
          TlvEntry entry = SingleEntryFromArray(buffer, ref readPos);
          this.list.Add(entry);
        }
        result = true;
      } catch {
      }
      return result;
    }
  }
}
