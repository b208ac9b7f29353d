using Common.Utils;
using System;
using ValbeNia.Defines;


namespace ValbeNia.DataObject
{
    /// <summary>
    /// Wire form is 3 bytes: the mode byte, then BackRinseTime as an unsigned 16-bit value.
    /// </summary>
    public class ApiMilkOutletRinse : BaseObject<ApiMilkOutletRinse>
    {
        public MilkOutletRinseMode_t RinseMode;                // see enum MilkOutletRinseMode_t
        /// <summary>
        /// For V6 hardware: in [s], range 3 to 15
        /// </summary>
        public ushort BackRinseTime;
        /// <summary>
        /// for V4/V5 hardware: length of milk hose running backwards in [cm], value X10 (range 0..200). for V6 use the Backrinse time in [s])
        /// </summary>
        [Obsolete("This property has been deprecated and is replaced with BackRinseTime. Please remove all references .")]
        public short TubeLength;

        /// <summary>
        /// TubeLength is never serialized; only BackRinseTime goes on the wire.
        /// </summary>
        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.Write((byte)RinseMode);
            stream.Write(BackRinseTime);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            RinseMode = (MilkOutletRinseMode_t)stream.ReadByte();
            BackRinseTime = stream.ReadUShort();
        }
    }
}
