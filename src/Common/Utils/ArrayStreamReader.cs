using System;
using System.IO;

namespace Common.Utils
{
    /// <summary>
    /// Reader-klasse voor ondersteuning van deserialisatie van API data.
    /// </summary>
    public class ArrayStreamReader
    {
        private Stream stream;

        /// <summary>
        /// Het aantal nog te lezen bytes vanaf de "cursor" positie in de stream.
        /// </summary>
        public long BytesToRead => stream.Length - stream.Position;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stream">De stream van te lezen data.</param>
        public ArrayStreamReader(Stream stream)
        {
            // The reader does not own the stream and never disposes it.
            this.stream = stream;
        }

        /// <summary>
        /// Leest de byte.
        /// </summary>
        /// <returns>De byte.</returns>
        public byte ReadByte()
        {
            // Short data throws, so that a message shorter than its layout is not read as 0xFF.
            int value = stream.ReadByte();
            if (value < 0)
                throw new EndOfStreamException();
            return (byte)value;
        }

        /// <summary>
        /// Leest de signed byte.
        /// </summary>
        /// <returns>De byte.</returns>
        public sbyte ReadSByte()
        {
            return (sbyte)ReadByte();
        }

        /// <summary>
        /// Lees de 16-bit integer.
        /// </summary>
        /// <returns>De integer.</returns>
        public short ReadShort()
        {
            byte[] buf = new byte[2];
            // A short stream throws. BitConverter uses machine byte order, which is little-endian
            // on the usual platforms.
            stream.ReadExactly(buf);
            return BitConverter.ToInt16(buf, 0);
        }

        /// <summary>
        /// Lees de 16-bit integer.
        /// </summary>
        /// <returns>De integer.</returns>
        public ushort ReadUShort()
        {
            byte[] buf = new byte[2];
            stream.ReadExactly(buf);
            return BitConverter.ToUInt16(buf, 0);
        }

        /// <summary>
        /// Lees de 32-bit integer.
        /// </summary>
        /// <returns>De integer.</returns>
        public int ReadInt()
        {
            byte[] buf = new byte[4];
            stream.ReadExactly(buf);
            return BitConverter.ToInt32(buf, 0);
        }

        /// <summary>
        /// Lees de 32-bit integer.
        /// </summary>
        /// <returns>De integer.</returns>
        public uint ReadUInt()
        {
            byte[] buf = new byte[4];
            stream.ReadExactly(buf);
            return BitConverter.ToUInt32(buf, 0);
        }

        /// <summary>
        /// Lees de booleaanse waarde.
        /// </summary>
        /// <returns>Boolean waarde.</returns>
        public bool ReadBool()
        {
            // Any non-zero byte counts as true.
            return ReadByte() > 0;
        }

        /// <summary>
        /// Lees het whole TLV entry.
        /// </summary>
        /// <returns>De entry.</returns>
        public TlvEntry ReadTlv()
        {
            TlvEntry entry = new TlvEntry();
            entry.type = (TlvType_t)ReadByte();
            entry.length = ReadByte();
            // A length of 0 gives an empty data array; the length fits in one byte, so it can be
            // at most 255.
            entry.data = new byte[entry.length];
            stream.ReadExactly(entry.data);
            return entry;
        }

        /// <summary>
        /// Haal de waarde uit de TextLabel value token.
        /// </summary>
        /// <returns>De string.</returns>
        public string ReadTlvText() => TlvText.FromArray(ReadTlv().data).value;

        /// <summary>
        /// Lees de rest van de stream als string in de format UTF-8.
        /// </summary>
        /// <returns>De string.</returns>
        public string ReadString() => ReadString(BytesToRead);

        /// <summary>
        /// Lees de string in de format UTF-8.
        /// </summary>
        /// <param name="length">De lengte van de string.</param>
        /// <returns>De string.</returns>
        public string ReadString(long length)
        {
            var buffer = ReadBytes(length);
            return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Lees de rest van de bytes.
        /// </summary>
        /// <returns>De array die gelezen is.</returns>
        public byte[] ReadBytes() => ReadBytes(BytesToRead);

        /// <summary>
        /// Lees de bytes.
        /// </summary>
        /// <param name="length">De lengte van de array die gelezen moet worden.</param>
        /// <returns>De array die gelezen is.</returns>
        public byte[] ReadBytes(long length)
        {
            // Throws for a negative length, and can allocate a large array for a huge length.
            byte[] buffer = new byte[length];
            stream.ReadExactly(buffer);
            return buffer;
        }
    }
}
