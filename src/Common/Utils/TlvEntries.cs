/*
 * Entry kinds and payload classes for a type-length-value format. TlvText (UTF-8) and TlvNumber (a
 * BitConverter integer) are the leaf payloads. TlvLabel and TlvQrCode nest a whole TlvUtil list of
 * leaves inside their own payload. They write it field by field and read it back by position, so
 * the Add order in each ToArray must match the indices in its FromArray.
 */
using System;

namespace Common.Utils {
  /// <summary>
  /// TlvUtil writes the type as a single byte, so every value here must stay at or below 0xFF.
  /// </summary>
  public enum TlvType_t : int {
    Text_e = 0x00,
    Number_e = 0x01,

    QrCode_e = 0x32,
    Label_e = 0x33,
    Button_e = 0x34,
    /// <summary>
    /// The pressed label of a button, written by TlvButton in place of Label_e.
    /// </summary>
    Label_Pressed_e = 0x35,
    /// <summary>
    /// A custom screen's background image is written as a TlvText, so it is read back by that type.
    /// </summary>
    BackgroundPng_e = Text_e,
  }

  /// <summary>
  /// A null field still adds an entry, built from an empty payload, so the fields after it keep
  /// their positions.
  /// </summary>
  public class TlvLabel : TlvBaseEntry {
    public string text;
    public ushort? width;
    public ushort? height;
    public ushort? posX;
    public ushort? posY;
    public byte? fontSize;
    public byte? fontStyle;
    public byte? textAlign;
    public uint? foreColor;
    public uint? backColor;
    public string backgroundImage;

    public override TlvType_t Type { get { return TlvType_t.Label_e; } }

    public override byte[] ToArray() {
      TlvUtil util = new TlvUtil();
      util.AddText(this.text);
      // Two-byte fields pass through short: a width of 40000 is written as -25536, and the ushort
      // cast in FromArray turns it back into 40000.
      util.AddNumber(this.width, 2);
      util.AddNumber(this.height, 2);
      util.AddNumber(this.posX, 2);
      util.AddNumber(this.posY, 2);
      util.AddNumber(this.fontSize, 1);
      util.AddNumber(this.fontStyle, 1);
      util.AddNumber(this.textAlign, 1);
      // Colours go through int to get the four-byte form; 0xFF0000FF becomes a negative int with
      // the same bits, and the uint cast in FromArray restores it.
      util.AddNumber((int?)this.foreColor);
      util.AddNumber((int?)this.backColor);
      util.AddText(this.backgroundImage);
      return util.ToArray();
    }

    public static TlvLabel FromArray(byte[] buffer) {
      TlvLabel entry = new TlvLabel();
      TlvUtil util = new TlvUtil();

      util.FromArray(buffer);
      // An entry that is missing, or of the wrong type, reads as null.
      entry.text = util.GetText(0);
      entry.width = (ushort?)util.GetNumber(1);
      entry.height = (ushort?)util.GetNumber(2);
      entry.posX = (ushort?)util.GetNumber(3);
      entry.posY = (ushort?)util.GetNumber(4);
      entry.fontSize = (byte?)util.GetNumber(5);
      entry.fontStyle = (byte?)util.GetNumber(6);
      entry.textAlign = (byte?)util.GetNumber(7);
      entry.foreColor = (uint?)util.GetNumber(8);
      entry.backColor = (uint?)util.GetNumber(9);
      entry.backgroundImage = util.GetText(10);
      return entry;
    }
  }

  public class TlvNumber : TlvBaseEntry {
    public int? value;

    public override TlvType_t Type { get { return TlvType_t.Number_e; } }
    /// <summary>
    /// Selects 4, 2 or 1 byte in ToArray; any other width serialises to an empty payload.
    /// </summary>
    public int valueLength = 4;

    public TlvNumber() { }
    public TlvNumber(int? value) {
      this.value = value;
    }
    public TlvNumber(int? value, int valueLength) {
      this.value = value;
      this.valueLength = valueLength;
    }

    /// <summary>
    /// The payload length picks the reader: 4 and 2 bytes are read as signed values and 1 byte as
    /// unsigned. Any other length, zero included, leaves value null.
    /// </summary>
    public static TlvNumber FromArray(byte[] buffer) {
      TlvNumber entry = new TlvNumber();
      entry.valueLength = buffer.Length;
      if (entry.valueLength == 4) {
        entry.value = BitConverter.ToInt32(buffer, 0);
      } else if (entry.valueLength == 2) {
        entry.value = BitConverter.ToInt16(buffer, 0);
      } else if (entry.valueLength == 1) {
        entry.value = buffer[0];
      }
      return entry;
    }

    public override byte[] ToArray() {
      byte[] buffer = new byte[0];
      if (this.value != null) {
        if (this.valueLength == 4) {
          buffer = BitConverter.GetBytes(this.value.Value);
        } else if (this.valueLength == 2) {
          buffer = BitConverter.GetBytes((short)this.value.Value);
        } else if (this.valueLength == 1) {
          // Width 1 still writes two bytes, the byte widened to short, so FromArray takes the
          // two-byte branch: 200 reads back as 200, while 300 keeps only its low byte, 44.
          buffer = BitConverter.GetBytes((short)((byte)this.value.Value));
        }
      }
      return buffer;
    }
  }

  public class TlvQrCode : TlvBaseEntry {
    public string content;
    public ushort? width;
    public ushort? height;
    public ushort? posX;
    public ushort? posY;

    public override TlvType_t Type { get { return TlvType_t.QrCode_e; } }

    public override byte[] ToArray() {
      TlvUtil util = new TlvUtil();
      util.AddText(this.content);
      // These use the default four-byte width, not the two bytes TlvLabel uses.
      util.AddNumber(this.width);
      util.AddNumber(this.height);
      util.AddNumber(this.posX);
      util.AddNumber(this.posY);
      return util.ToArray();
    }

    public static TlvQrCode FromArray(byte[] buffer) {
      TlvQrCode entry = new TlvQrCode();
      TlvUtil util = new TlvUtil();

      util.FromArray(buffer);
      entry.content = util.GetText(0);
      entry.width = (ushort?)util.GetNumber(1);
      entry.height = (ushort?)util.GetNumber(2);
      entry.posX = (ushort?)util.GetNumber(3);
      entry.posY = (ushort?)util.GetNumber(4);
      return entry;
    }
  }

  public class TlvText : TlvBaseEntry {
    public string value;

    public override TlvType_t Type { get { return TlvType_t.Text_e; } }

    public TlvText() { }
    public TlvText(string value) {
      this.value = value;
    }

    public static TlvText FromArray(byte[] buffer) {
      return new TlvText {
        value = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length)
      };
    }

    public override byte[] ToArray() {
      byte[] buffer = new byte[0];
      // Null and empty both give an empty payload, so FromArray cannot tell them apart.
      if (!string.IsNullOrEmpty(this.value)) {
        buffer = System.Text.Encoding.UTF8.GetBytes(this.value);
      }
      return buffer;
    }
  }
}
