/*
 * Carries two display strings, left then right, each as one TLV text entry, and reads them back in
 * the same order.
 */
namespace ValbeNia.DataObject
{
    public class ApiMonitorText : BaseObject<ApiMonitorText>
    {
        public string LeftMonitorText { get; set; }
        public string RightMonitorText { get; set; }

        public ApiMonitorText()
        {
            // Both texts start empty, so a new instance can be written without setting either one.
            LeftMonitorText = "";
            RightMonitorText = "";
        }

        protected override void ToArrayApi(Common.Utils.ArrayStreamWriter stream)
        {
            stream.WriteTlvText(LeftMonitorText);
            stream.WriteTlvText(RightMonitorText);
        }

        protected override void FromArrayApi(Common.Utils.ArrayStreamReader stream)
        {
            LeftMonitorText = stream.ReadTlvText();
            RightMonitorText = stream.ReadTlvText();
        }
    }
}
