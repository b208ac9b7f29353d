/*
 * Holds one rinse record: a timestamp, the rinse type, and left/right pairs of system and nozzle
 * flow rate, flow status and water pressure, plus the americano flow rates. It converts the record
 * to and from the byte layout that BaseObject wraps. ToArrayApi and FromArrayApi walk the fields
 * in the same fixed order, so both must change together whenever a field is added, removed or
 * moved.
 */
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiRinseDump : BaseObject<ApiRinseDump>
    {
        public Date_t Date;
        public Time_t Time;
        public RinseType_t rinseType;
        public ushort systemFlowRateLeft;
        public ushort systemFlowRateRight;
        public FlowRateStatus_t systemFlowRateStatusLeft;
        public FlowRateStatus_t systemFlowRateStatusRight;
        public byte systemWaterPressLeft;
        public byte systemWaterPressRight;
        public ushort nozzleFlowRateLeft;
        public ushort nozzleFlowRateRight;
        public FlowRateStatus_t nozzleFlowRateStatusLeft;
        public FlowRateStatus_t nozzleFlowRateStatusRight;
        public byte nozzleWaterPressLeft;
        public byte nozzleWaterPressRight;
        public ushort americanoFlowRateLeft;
        public ushort americanoFlowRateRight;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            // Date goes out as day, month, year and Time as second, minute, hour, one byte each;
            // FromArrayApi reads them back in exactly this order.
            stream.Write(Date.day);
            stream.Write(Date.month);
            stream.Write(Date.year);
            stream.Write(Time.second);
            stream.Write(Time.minute);
            stream.Write(Time.hour);
            // Each enum field is sent as a single byte, so its values must fit in 0–255;
            // FromArrayApi casts the byte straight back to the enum without checking that it is a
            // defined member.
            stream.Write((byte)rinseType);
            stream.Write(systemFlowRateLeft);
            stream.Write(systemFlowRateRight);
            stream.Write((byte)systemFlowRateStatusLeft);
            stream.Write((byte)systemFlowRateStatusRight);
            stream.Write(systemWaterPressLeft);
            stream.Write(systemWaterPressRight);
            stream.Write(nozzleFlowRateLeft);
            stream.Write(nozzleFlowRateRight);
            stream.Write((byte)nozzleFlowRateStatusLeft);
            stream.Write((byte)nozzleFlowRateStatusRight);
            stream.Write(nozzleWaterPressLeft);
            stream.Write(nozzleWaterPressRight);
            stream.Write(americanoFlowRateLeft);
            stream.Write(americanoFlowRateRight);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            // There is no length check here: a buffer too short for all the fields throws partway
            // through, and CreateFromArrayApi turns that into a null result.
            Date.day = stream.ReadByte();
            Date.month = stream.ReadByte();
            Date.year = stream.ReadByte();
            Time.second = stream.ReadByte();
            Time.minute = stream.ReadByte();
            Time.hour = stream.ReadByte();
            rinseType = (RinseType_t)stream.ReadByte();
            systemFlowRateLeft = stream.ReadUShort();
            systemFlowRateRight = stream.ReadUShort();
            systemFlowRateStatusLeft = (FlowRateStatus_t)stream.ReadByte();
            systemFlowRateStatusRight = (FlowRateStatus_t)stream.ReadByte();
            systemWaterPressLeft = stream.ReadByte();
            systemWaterPressRight = stream.ReadByte();
            nozzleFlowRateLeft = stream.ReadUShort();
            nozzleFlowRateRight = stream.ReadUShort();
            nozzleFlowRateStatusLeft = (FlowRateStatus_t)stream.ReadByte();
            nozzleFlowRateStatusRight = (FlowRateStatus_t)stream.ReadByte();
            nozzleWaterPressLeft = stream.ReadByte();
            nozzleWaterPressRight = stream.ReadByte();
            americanoFlowRateLeft = stream.ReadUShort();
            americanoFlowRateRight = stream.ReadUShort();
        }
    }
}
