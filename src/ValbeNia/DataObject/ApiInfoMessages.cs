/*
 * Encodes three lists of status codes, warnings then stops then errors, and rebuilds them in the
 * same order. Each list is a one-byte count followed by one byte per entry, so the reader must
 * take the lists in exactly the order the writer emits them.
 */
using Defines = ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiInfoMessages : BaseObject<ApiInfoMessages>
    {
        /// <summary>
        /// The three lists start empty, so writing a fresh object gives three zero counts.
        /// </summary>
        public Defines.Warning_t[] Warnings = new Defines.Warning_t[] { };
        public Defines.Stop_t[] Stops = new Defines.Stop_t[] { };
        public Defines.Error_t[] Errors = new Defines.Error_t[] { };

        protected override void ToArrayApi(Common.Utils.ArrayStreamWriter stream)
        {
            stream.Write((byte)Warnings.Length);
            for (int i = 0; i < Warnings.Length; i++)
                stream.Write((byte)Warnings[i]);
            stream.Write((byte)Stops.Length);
            for (int i = 0; i < Stops.Length; i++)
                stream.Write((byte)Stops[i]);
            stream.Write((byte)Errors.Length);
            for (int i = 0; i < Errors.Length; i++)
                stream.Write((byte)Errors[i]);
        }

        protected override void FromArrayApi(Common.Utils.ArrayStreamReader stream)
        {
            // The count is a single byte, so each list comes back with 0 to 255 entries; for
            // example, bytes 2, a, b give two warnings.
            int n = stream.ReadByte();
            Warnings = new Defines.Warning_t[n];
            for (int i = 0; i < n; i++)
                Warnings[i] = (Defines.Warning_t)stream.ReadByte();

            n = stream.ReadByte();
            Stops = new Defines.Stop_t[n];
            for (int i = 0; i < n; i++)
                Stops[i] = (Defines.Stop_t)stream.ReadByte();

            n = stream.ReadByte();
            Errors = new Defines.Error_t[n];
            for (int i = 0; i < n; i++)
                Errors[i] = (Defines.Error_t)stream.ReadByte();
        }
    }
}
