/*
 * Serializes a product selection for one side of the machine, turning its int and double
 * properties into the narrower fixed-point fields of the byte layout and back again.
 */
using System;
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiSelectorProduct : BaseObject<ApiSelectorProduct>
    {
        public ProcSide_t Side;
        public int ProdId;
        public BeanHopper_t BeanHopper;
        public double CakeThickness;
        public MilkSort_t MilkSort;
        public int ProductNbr;
        public double ProductPrice;
        public int MilkTemperature;
        public PowderUnitDispenser_t PowderDispenser;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.Write((byte)Side);
            // Only the low byte of ProdId and MilkTemperature is sent, so both must stay within
            // 0–255 to round-trip.
            stream.Write((byte)ProdId);
            stream.Write((byte)BeanHopper);
            // Thickness travels as tenths in a short: 12.34 becomes 123 and reads back as 12.3.
            stream.Write((short)Math.Round(CakeThickness * 10));
            stream.Write((byte)MilkSort);
            stream.Write((short)ProductNbr);
            // Price travels as hundredths in a ushort: 3.5 becomes 350 and reads back as 3.50.
            stream.Write((ushort)Math.Round(ProductPrice * 100));
            stream.Write((byte)MilkTemperature);
            stream.Write((byte)PowderDispenser);
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            // A message short of its required fields throws, and CreateFromArrayApi returns null.
            Side = (ProcSide_t)stream.ReadByte();
            ProdId = stream.ReadByte();
            BeanHopper = (BeanHopper_t)stream.ReadByte();
            CakeThickness = Math.Round(stream.ReadShort() / 10.0, 1);
            MilkSort = (MilkSort_t)stream.ReadByte();
            ProductNbr = stream.ReadShort();
            ProductPrice = Math.Round(stream.ReadUShort() / 100.0, 2);
            MilkTemperature = stream.ReadByte();
            // PowderDispenser is optional on input; when its byte is absent, the field keeps its
            // default enum value.
            if (stream.BytesToRead > 0)
            {
                PowderDispenser = (PowderUnitDispenser_t)stream.ReadByte();
            }
        }
    }
}
