/*
 * Holds a three-part version number, serializes it as three bytes, prints it as
 * Major.Minor.Revision, and orders versions by a packed integer.
 */
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiVersion : BaseObject<ApiVersion>
    {
        public byte Major;
        public byte Minor;
        public byte Revision;

        /// <summary>
        /// Activator.CreateInstance in CreateFromArrayApi needs this parameterless constructor,
        /// because declaring the three-argument one removes the implicit default.
        /// </summary>
        public ApiVersion()
        {
        }

        public ApiVersion(byte major, byte minor, byte revision)
        {
            Major = major;
            Minor = minor;
            Revision = revision;
        }

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.Write(Major);
            stream.Write(Minor);
            stream.Write(Revision);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            Major = stream.ReadByte();
            Minor = stream.ReadByte();
            Revision = stream.ReadByte();
        }

        public override string ToString() => $"{Major}.{Minor}.{Revision}";

        /// <summary>
        /// Both operands must be non-null, because each side calls ToValue.
        /// </summary>
        public static bool operator <(ApiVersion a, ApiVersion b) => a.ToValue() < b.ToValue();
        public static bool operator >(ApiVersion a, ApiVersion b) => a.ToValue() > b.ToValue();
        public static bool operator >=(ApiVersion a, ApiVersion b) => a.ToValue() >= b.ToValue();
        public static bool operator <=(ApiVersion a, ApiVersion b) => a.ToValue() <= b.ToValue();

        /// <summary>
        /// Each part gets its own byte, so the comparison runs part by part: 1.10.0 packs to
        /// 0x010A00 and ranks above 1.9.255 at 0x0109FF.
        /// </summary>
        private int ToValue() => (Major << 16) + (Minor << 8) + Revision;
    }
}
