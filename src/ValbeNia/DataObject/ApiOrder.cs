/*
 * Serializes a list of order entries back to back with no leading count. Each entry is a two-byte
 * order id, a TLV text and a one-byte product key, so the reader treats the whole remaining stream
 * as entries.
 */
using System.Collections.Generic;
using Defines = ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiOrder : BaseObject<ApiOrder>
    {
        public List<OrderEntry> orderList = new List<OrderEntry>();

        public ApiOrder()
        {
        }

        public class OrderEntry
        {
            public Defines.OrderID_t OrderId { get; set; }
            public string Data { get; set; }
            public int  ProductKeyId { get; set; }
        }

        protected override void ToArrayApi(Common.Utils.ArrayStreamWriter stream)
        {
            orderList.ForEach(e =>
            {
                stream.Write((ushort)e.OrderId);
                stream.WriteTlvText(e.Data);
                // ProductKeyId is an int but is written as one byte, so only 0 to 255 survive a
                // round trip; 300 comes back as 44.
                stream.Write((byte)e.ProductKeyId);
            });
        }

        protected override void FromArrayApi(Common.Utils.ArrayStreamReader stream)
        {
            orderList.Clear();

            // Any leftover bytes are read as another entry; a partial trailing entry fails the read.
            while (stream.BytesToRead > 0)
            {
                var o = new OrderEntry();
                o.OrderId = (Defines.OrderID_t)stream.ReadUShort();
                o.Data = stream.ReadTlvText();
                o.ProductKeyId = stream.ReadByte();
                orderList.Add(o);
            }
        }

    }
}
