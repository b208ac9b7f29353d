namespace Common.Utils
{
    /// <summary>
    /// Base-class voor TLV-entry.
    /// </summary>
    public abstract class TlvBaseEntry
    {
        /// <summary>
        /// Het type van de entry
        /// </summary>
        public abstract TlvType_t Type { get; }
        /// <summary>
        /// Haal de serialized data op.
        /// </summary>
        public abstract byte[] ToArray();
        /// <summary>
        /// Haal de TLV entry op met type, lengte en data.
        /// </summary>
        public TlvEntry GetEntry()
        {
            TlvEntry entry = new TlvEntry()
            {
                type = Type,
                data = ToArray(),
            };
            // The length is truncated to one byte: 300 bytes of data would give a length of 44 and
            // corrupt the framing, so data must stay at or below 255 bytes.
            entry.length = (byte)entry.data.Length;
            return entry;
        }
    }
}
