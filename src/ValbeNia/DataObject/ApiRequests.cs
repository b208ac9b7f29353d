/*
 * Sends a list of CPU request codes as a one-byte count followed by one byte per code, and reads
 * it back the same way.
 */
namespace ValbeNia.DataObject
{
    public class ApiRequests : BaseObject<ApiRequests>
    {
        public Defines.CpuRequest_t[] Requests;

        protected override void ToArrayApi(Common.Utils.ArrayStreamWriter stream)
        {
            stream.Write((byte)Requests.Length);
            for (int i = 0; i < Requests.Length; i++)
                stream.Write((byte)Requests[i]);
        }

        protected override void FromArrayApi(Common.Utils.ArrayStreamReader stream)
        {
            // The count byte limits the array to 255 entries, and a zero count gives an empty
            // array.
            int n = stream.ReadByte();
            Requests = new Defines.CpuRequest_t[n];
            for (int i = 0; i < Requests.Length; i++)
                Requests[i] = (Defines.CpuRequest_t)stream.ReadByte();
        }
    }
}
