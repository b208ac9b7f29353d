using System;
using System.IO;

namespace Common.Utils
{
    /// <summary>
    /// Writer-klasse voor ondersteuning van de serialisatie van API data,
    /// welke verstuurd gaat worden op de seriele interface naar de machine.
    /// </summary>
	public class ArrayStreamWriter
    {
        /// <summary>
        /// The writer does not own the stream; ToArray returns the whole stream, including anything
        /// written before this writer was created.
        /// </summary>
        private MemoryStream stream;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stream">De stream waarin geschreven wordt.</param>
        public ArrayStreamWriter(MemoryStream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Schrijf een enkele byte.
        /// </summary>
        /// <param name="value">Te schrijven byte.</param>
        public void Write(byte value)
        {
            stream.WriteByte(value);
        }

        /// <summary>
        /// Schrijf een enkele signed byte.
        /// </summary>
        /// <param name="value">Te schrijven byte.</param>
        public void Write(sbyte value)
        {
            stream.WriteByte((byte)value);
        }

        /// <summary>
        /// Schrijf een boolean.
        /// </summary>
        /// <param name="value">Te schrijven boolean.</param>
        public void Write(bool value)
        {
            stream.WriteByte((byte)(value ? 1 : 0));
        }

        /// <summary>
        /// Schrijft een 16-bit integer.
        /// </summary>
        /// <param name="value">Te schrijven integer.</param>
        public void Write(short value)
        {
            // Machine byte order, which must mirror ArrayStreamReader so that values read back
            // round-trip.
            var buf = BitConverter.GetBytes(value);
            stream.Write(buf, 0, buf.Length);
        }

        /// <summary>
        /// Schrijft een 16-bit integer.
        /// </summary>
        /// <param name="value">Te schrijven integer.</param>
        public void Write(ushort value)
        {
            var buf = BitConverter.GetBytes(value);
            stream.Write(buf, 0, buf.Length);
        }

        /// <summary>
        /// Schrijft een 32-bit integer.
        /// </summary>
        /// <param name="value">Te schrijven integer.</param>
        public void Write(int value)
        {
            var buf = BitConverter.GetBytes(value);
            stream.Write(buf, 0, buf.Length);
        }

        /// <summary>
        /// Schrijft een 32-bit integer.
        /// </summary>
        /// <param name="value">Te schrijven integer.</param>
        public void Write(uint value)
        {
            var buf = BitConverter.GetBytes(value);
            stream.Write(buf, 0, buf.Length);
        }

        /// <summary>
        /// Schrijf de TLV entry.
        /// </summary>
        /// <param name="entry">De te schrijven entry.</param>
        public void Write(TlvEntry entry)
        {
            Write((byte)entry.type);
            // The length byte is written as stored and is not checked against data.Length; a
            // mismatch would break the framing on the receiving side.
            Write(entry.length);
            stream.Write(entry.data, 0, entry.data.Length);
        }

        /// <summary>
        /// Schrijf een string.
        /// </summary>
        /// <param name="text">De te schrijven text.</param>
        public void Write(string text)
        {
            // Written with no length prefix, so the receiver must know the length or read to the
            // end.
            var buffer = System.Text.Encoding.UTF8.GetBytes(text);
            stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Schrijf de text binnen als token.
        /// </summary>
        /// <param name="value">De te schrijven text token.</param>
        public void WriteTlvText(string value)
        {
            // Wraps the text in its own TLV so that ReadTlvText can parse it back.
            var tlv = new TlvUtil();
            tlv.AddText(value);
            var buf = tlv.ToArray();
            stream.Write(buf, 0, buf.Length);
        }

        /// <summary>
        /// Haal de serialisatie op van alle geschreven data tot nu toe.
        /// </summary>
        /// <returns>De serie aan bytes dat de geschreven data repesenteert.</returns>
        public byte[] ToArray()
        {
            return stream.ToArray();
        }

        /// <summary>
        /// Schrijf een serie aan bytes.
        /// </summary>
        /// <param name="bytes">De serie van bytes.</param>
        public void Write(byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
