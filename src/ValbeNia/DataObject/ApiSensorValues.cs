/*
 * Carries two boiler temperatures and a steam pressure as raw single bytes, written and read in
 * the order left boiler, right boiler, steam pressure, with no scaling.
 */
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiSensorValues : BaseObject<ApiSensorValues>
    {
        public byte TempBoilerLeft;
        public byte TempBoilerRight;
        public byte SteamPressure;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.Write(TempBoilerLeft);
            stream.Write(TempBoilerRight);
            stream.Write(SteamPressure);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            TempBoilerLeft = stream.ReadByte();
            TempBoilerRight = stream.ReadByte();
            SteamPressure = stream.ReadByte();
        }
    }
}
