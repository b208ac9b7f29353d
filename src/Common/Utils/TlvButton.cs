namespace Common.Utils
{
    /// <summary>
    /// TLV-entry voor de button
    /// </summary>
    public class TlvButton : TlvBaseEntry
    {
        /// <summary>
        /// Het label van de button, meest bruikbare onderdeel van dit object,
        /// door hiermee te herdefinieëren kun je in de GUI-display je eigen
        /// custom-knop functionaliteit inbouwen.
        /// </summary>
        public TlvLabel label;
        /// <summary>
        /// Het label van de ingedrukte button, niet actief ondersteund
        /// </summary>
        public TlvLabel labelPressed;
        /// <summary>
        /// Het id van de button, zonder herdefinitie geeft de servie 1001
        /// terug als het event een button-click event is.
        /// </summary>
        public byte? buttonId;
        /// <inheritdoc/>
        public override TlvType_t Type => TlvType_t.Button_e;
        /// <inheritdoc/>
        public override byte[] ToArray()
        {
            var tlv = new TlvUtil();
            // The button id is encoded first; FromArray reads it back as number 0.
            tlv.AddNumber(buttonId, 1);
            if (label != null)
                tlv.Add(label.GetEntry());
            if (labelPressed != null)
            {
                var entry = labelPressed.GetEntry();
                entry.type = TlvType_t.Label_Pressed_e;
                tlv.Add(entry);
            }
            return tlv.ToArray();
        }
        /// <inheritdoc cref="TlvLabel.FromArray(byte[])"/>
        public static TlvButton FromArray(byte[] buffer)
        {
            var result = new TlvButton();
            var tlv = new TlvUtil();
            tlv.FromArray(buffer);
            // Reads the first number entry; it can be null when the entry is absent.
            result.buttonId = (byte?)tlv.GetNumber(0);
            var entry = tlv.Get(TlvType_t.Label_e);
            // Both labels are optional, and missing entries leave the fields null.
            if (entry != null)
                result.label = TlvLabel.FromArray(entry.data);
            entry = tlv.Get(TlvType_t.Label_Pressed_e);
            if (entry != null)
                result.labelPressed = TlvLabel.FromArray(entry.data);
            return result;
        }
    }
}
