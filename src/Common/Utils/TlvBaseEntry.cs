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
            // The length takes one byte: data over 255 bytes throws rather than corrupt the framing.
            entry.length = checked((byte)entry.data.Length);
            return entry;
        }
    }
}
