using ValbeNia.Comm;
using Common.Utils;

namespace ValbeNia.DataObject
{
    /// <summary> Class representation of the blocked screen picture name.
    /// Will be transferred as TLV text.
    /// </summary>
    public class ApiBlockedScreen : BaseObject<ApiBlockedScreen>
    {
        /// <summary>
        /// Written and read as a TLV text entry, so the name carries its own type and length on the
        /// wire.
        /// </summary>
        public string PictureName;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.WriteTlvText(PictureName);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            PictureName = stream.ReadTlvText();
        }
    }
}
