/*
 * Carries a rinse setting of two one-byte counts, Cycles and then Repetitions, which are written
 * and read back in that order.
 */
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiScreenRinse : BaseObject<ApiScreenRinse>
    {
        public byte Cycles;
        public byte Repetitions;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.Write(Cycles);
            stream.Write(Repetitions);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            Cycles = stream.ReadByte();
            Repetitions = stream.ReadByte();
        }
    }
}
