namespace Common.Utils
{
    /// <summary>
    /// TLV entry.
    /// </summary>
    public class TlvEntry
    {
        /// <summary>
        /// De TLV ID, hier wordt het beschrijving-type tag in aangegeven.
        /// </summary>
        public TlvType_t type;
        /// <summary>
        /// De lengte van de tag-data in aantal bytes.
        /// Een waarde 0 betekend dat er geen data in deze tag zit.
        /// </summary>
        public byte length;
        /// <summary>
        /// De array met bytes dat de data voorstelt.
        /// </summary>
        public byte[] data;
    }
}
