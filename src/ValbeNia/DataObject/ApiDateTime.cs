using ValbeNia.Comm;
using Common.Utils;

namespace ValbeNia.DataObject
{
    /// <summary> Class representation of <see cref="BaseObject{T}"/>. 
    /// Provides data exchange and transformation mechanisms for API communication.
    /// </summary>
    public class ApiDateTime : BaseObject<ApiDateTime>
    {
        /// <summary>
        /// Command parameter of DateTime_e: read the machine's date and time, or set them.
        /// </summary>
        public enum DateTimeSubCmd
        {
            Get_e = 0,
            Set_e = 1,
        }

        /// <summary>
        /// Year
        /// </summary>
        public short Year { get; set; }
        /// <summary>
        /// Month
        /// </summary>
        public byte Month { get; set; }
        /// <summary>
        /// Day
        /// </summary>
        public byte Day { get; set; }
        /// <summary>
        /// Hour
        /// </summary>
        public byte Hour { get; set; }
        /// <summary>
        /// Minute
        /// </summary>
        public byte Minute { get; set; }
        /// <summary>
        /// Second
        /// </summary>
        public byte Second { get; set; }
        /// <summary>
        /// If DateTime is UTC
        /// </summary>
        public bool IsUtc { get; set; }

        /// <summary>
        /// Transforms the semantic DateTime-Structure into a formated string
        /// </summary>
        public override string ToString()
        {
            // The year is printed with at least four digits. Example: 2024-03-05 07:08:09 UTC.
            return $"{Year:D4}-{Month:D2}-{Day:D2} {Hour:D2}:{Minute:D2}:{Second:D2}{(IsUtc ? " UTC" : "")}";
        }

        /// <summary>
        /// Encodes the stored DateTime to a datastream
        /// </summary>
        /// <param name="stream">Data-Stream</param>
        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            // Wire order is year (16-bit), month, day, hour, minute, second, UTC flag;
            // FromArrayApi must read the fields in the same order.
            stream.Write(Year);
            stream.Write(Month);
            stream.Write(Day);
            stream.Write(Hour);
            stream.Write(Minute);
            stream.Write(Second);
            stream.Write(IsUtc);
        }

        /// <summary>
        /// Decodes a datastream to a semantic DateTime-Structure
        /// </summary>
        /// <param name="stream">Data-Stream</param>
        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            Year = stream.ReadShort();
            Month = stream.ReadByte();
            Day = stream.ReadByte();
            Hour = stream.ReadByte();
            Minute = stream.ReadByte();
            Second = stream.ReadByte();
            IsUtc = stream.ReadBool();
        }
    }
}
