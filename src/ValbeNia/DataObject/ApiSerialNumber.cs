/*
 * Carries four serial-number strings, for Machine, Cpu, PanelLeft and PanelRight, each written and
 * read as one TLV text entry. The read order in FromArrayApi must match the write order in
 * ToArrayApi.
 */
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiSerialNumber : BaseObject<ApiSerialNumber>
    {
        public string Machine;
        public string Cpu;
        public string PanelLeft;
        public string PanelRight;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.WriteTlvText(Machine);
            stream.WriteTlvText(Cpu);
            stream.WriteTlvText(PanelLeft);
            stream.WriteTlvText(PanelRight);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            Machine = stream.ReadTlvText();
            Cpu = stream.ReadTlvText();
            PanelLeft = stream.ReadTlvText();
            PanelRight = stream.ReadTlvText();
        }
    }
}
