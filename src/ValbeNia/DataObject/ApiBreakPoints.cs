/*
 * Holds one unsigned 16-bit Timeout that travels over the API as a single ushort in each
 * direction.
 */
using ValbeNia.Comm;
using Common.Utils;

namespace ValbeNia.DataObject
{
    public class ApiBreakPoints : BaseObject<ApiBreakPoints>
    {
        public ushort Timeout;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.Write(Timeout);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            // Reads back exactly what ToArrayApi writes.
            Timeout = stream.ReadUShort();
        }
    }
}
