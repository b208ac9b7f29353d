using System.Collections.Generic;
using ValbeNia.Comm;
using Common.Utils;

namespace ValbeNia.DataObject
{
    /// <summary>
    /// Custom screen payload: a sequence of TLV entries sent in the order they were added.
    /// </summary>
    public class ApiCustomScreen : BaseObject<ApiCustomScreen>
    {
        /// <summary>
        /// List representing the containing TLV-EntryLists
        /// </summary>
        public List<TlvBaseEntry> elementList = new List<TlvBaseEntry>();

        #region Add TLV entries (API-Methods)
        /// <summary>
        /// Method to add a <see cref="TlvQrCode"/> entry
        /// </summary>
        /// <param name="entry"><see cref="TlvQrCode"/></param>
        public void AddQrCode(TlvQrCode entry)
        {
            elementList.Add(entry);
        }

        /// <summary>
        /// Method to add a <see cref="TlvLabel"/> entry
        /// </summary>
        /// <param name="entry"><see cref="TlvLabel"/></param>
        public void AddLabel(TlvLabel entry)
        {
            elementList.Add(entry);
        }

        /// <summary>
        /// Method to add a <see cref="TlvButton"/> entry
        /// </summary>
        /// <param name="entry"><see cref="TlvButton"/></param>
        public void AddButton(TlvButton entry)
        {
            elementList.Add(entry);
        }

        /// <summary>
        /// Adds a background image.
        /// </summary>
        /// <param name="path">Path.</param>
        public void AddBackGroundImage(string path)
        {
            elementList.Add(new TlvText(path));
        }

        /// <summary>
        /// Adds the background image.
        /// </summary>
        /// <param name="entry">Entry.</param>
        public void AddBackGroundImage(TlvText entry)
        {
            elementList.Add(entry);
        }
        #endregion

        #region TLV-Array
        /// <summary>
        /// Method to write a TLV-array by a given <see cref="elementList"/>
        /// </summary>
        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            // Each entry writes its own TLV bytes, so the order in the list is the order on the
            // wire.
            elementList.ForEach(e => stream.Write(e.GetEntry()));
        }

        /// <summary>
        /// Fills the <see cref="elementList"/> with the TLV entries of the stream
        /// </summary>
        /// <param name="stream">Data-Stream</param>
        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            // loop over all TLV elements within
            while (stream.BytesToRead > 0)
            {
                // Entries of unknown type are read and dropped. Reading stops once the stream is
                // empty.
                TlvEntry newEntry = stream.ReadTlv();

                // decide what to do
                if (newEntry.type == TlvType_t.QrCode_e)
                {
                    TlvQrCode qrCode = TlvQrCode.FromArray(newEntry.data);
                    // add to elementList
                    elementList.Add(qrCode);
                }
                else if (newEntry.type == TlvType_t.Label_e)
                {
                    TlvLabel label = TlvLabel.FromArray(newEntry.data);
                    // add to elementList
                    elementList.Add(label);
                }
                else if (newEntry.type == TlvType_t.BackgroundPng_e)
                {
                    TlvText bgImage = TlvText.FromArray(newEntry.data);
                    // add to elementList
                    elementList.Add(bgImage);
                }
                else if (newEntry.type == TlvType_t.Button_e)
                {
                    TlvButton button = TlvButton.FromArray(newEntry.data);
                    // add to elementList
                    elementList.Add(button);
                }
            }
        }
        #endregion TLV-Array
    }
}
