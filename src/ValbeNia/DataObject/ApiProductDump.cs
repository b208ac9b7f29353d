/*
 * Encodes one production record: timestamp, press, water and milk readings, then later-added
 * groups, then seven semicolon-separated number lists as TLV texts. Writer and reader walk the
 * fields in one fixed order, which differs from declaration order. The reader always takes the
 * base and V2 fields, but reads MilkSort through the strings only when bytes remain. The typed
 * list properties convert to and from the string fields on every access.
 */
using System;
using System.Globalization;
using System.Linq;
using Defines = ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiProductDump : BaseObject<ApiProductDump>
    {
        /// <summary>
        /// Date and Time travel as three bytes each, day-month-year and second-minute-hour, with no
        /// padding.
        /// </summary>
        public Defines.Date_t Date;
        public Defines.Time_t Time;
        public short CakePressBefore;
        public short CakePressAfter;
        /// <summary>
        /// Press hub after additional press
        /// </summary>
        public short CakePressFinal;
        public short CakePressHub;
        public Defines.ProcSide_t Side;
        public byte PowderQty;
        public bool PwdrQntyCtrl;
        /// <summary>
        /// in [tenth of sec]
        /// </summary>
        public short ExtractTime;
        /// <summary>
        /// in [mL]
        /// </summary>
        public short WaterQnty;
        /// <summary>
        /// Brew water temperature in [& C]
        /// </summary>
        public short WaterTemp;
        /// <summary>
        /// Boiler temperature in [& C]
        /// </summary>
        public short BoilerTemp;
        public Defines.ProductType_t ProdType;
        public Defines.ProductProcess_t ProductProcess;
        public bool DoubleProd = false;
        /// <summary>
        /// unique reference to product ordered
        /// </summary>
        public byte ProductKeyId;
        /// <summary>
        /// Bean hopper used for production
        /// </summary>
        public Defines.BeanHopper_t BeanHopp;
        public Defines.ProcSide_t OutSide;
        public Defines.AbortType_t ProdAbort;
        public short GrindAdjustLeft;
        public short GrindAdjustRight;
        /// <summary>
        /// Time used to calculate timevarianz filter
        /// </summary>
        public Defines.RefExtractTime_t RefExtractTime;
        // V2
        public byte WaterBrewPressure;
        public byte WaterInputTemp;
        public ushort CycleNumber;
        public bool LastCycle;
        public byte MilkTemp;
        public byte SteamPress;
        /// <summary>
        /// in [tenth of sec]
        /// </summary>
        public short MilkTime;
        /// <summary>
        /// Written and read last among the fixed fields, after the powder unit group; nothing here
        /// interprets its bits.
        /// </summary>
        public byte VersionFlags;
        public byte MilkInputTemp = 0;
        public Defines.MCT_Status_t MctStatus;
        public Defines.MilkSort_t MilkSort = Defines.MilkSort_t.MlkSortUndef_e;
        public short RpmFoam = 0;
        public short RpmMilk = 0;
        public byte MctTempFoam = 0;
        public byte MctTempMilk = 0;
        public short MctTimeFoam = 0;
        public short MctTimeMilk = 0;
        public byte AirQuantity;
        public ushort PowderUnitTime = 0;
        public ushort PowderUnitWaterQuantity = 0;
        public byte PowderUnitQuantity = 0;
        public Defines.PowderUnitDispenser_t PowderUnitDispenser = Defines.PowderUnitDispenser_t.Undef_e;

        // more tlv entries
        public string strAirQuantity = "";
        public string strMctTemp = "";
        public string strMctTime = "";
        public string strMilkSort = "";
        public string strRpm = "";
        public string strMctStatus = "";
        public string strMilkInputTemp = "";

        /// <summary>
        /// Each read parses strAirQuantity again, so changing an element of the returned array has
        /// no effect until the array is assigned back.
        /// </summary>
        public int[] AirQuantityList
        {
            get => ToIntList(strAirQuantity);
            set => strAirQuantity = ConvertTostring(value);
        }
        public int[] MctTempList
        {
            get => ToIntList(strMctTemp);
            set => strMctTemp = ConvertTostring(value);
        }
        /// <summary>
        /// Values are written with one decimal and a dot, so {1.5, 2} becomes "1.5;2.0".
        /// </summary>
        public double[] MctTimeList
        {
            get => ToDoubleList(strMctTime);
            set => strMctTime = ConvertTostring(value, "0.0");
        }
        public Defines.MilkSort_t[] MilkSortList
        {
            // Each number is cast to the enum unchanged, so values with no named member pass
            // through as they are.
            get => ToIntList(strMilkSort).Select(x=>(Defines.MilkSort_t)x).ToArray();
            set
            {
                // A null array clears the string. The integer-only setters reach the same result
                // because ConvertTostring catches the failure and returns an empty string.
                if (value == null)
                    strMilkSort = "";
                else
                    strMilkSort = ConvertTostring(value.Select(x=>(int)x).ToArray());
            }
        }
        public int[] RpmList
        {
            get => ToIntList(strRpm);
            set => strRpm = ConvertTostring(value);
        }
        public Defines.MCT_Status_t[] MctStatusList
        {
            get => ToIntList(strMctStatus).Select(x => (Defines.MCT_Status_t)x).ToArray();
            set
            {
                if (value == null)
                    strMctStatus = "";
                else
                    strMctStatus = ConvertTostring(value.Select(x => (int)x).ToArray());
            }
        }
        public int[] MilkInputTempList
        {
            get => ToIntList(strMilkInputTemp);
            set => strMilkInputTemp = ConvertTostring(value);
        }

        /// <summary>
        /// Always writes the full layout through the seven strings; unlike the reader, it has no
        /// length-based switch.
        /// </summary>
        protected override void ToArrayApi(Common.Utils.ArrayStreamWriter stream)
        {
            stream.Write(Date.day);
            stream.Write(Date.month);
            stream.Write(Date.year);
            stream.Write(Time.second);
            stream.Write(Time.minute);
            stream.Write(Time.hour);
            stream.Write(CakePressBefore);
            stream.Write(CakePressAfter);
            stream.Write(CakePressFinal);
            stream.Write(CakePressHub);
            stream.Write((byte)Side);
            stream.Write(PowderQty);
            stream.Write(PwdrQntyCtrl);
            stream.Write(ExtractTime);
            stream.Write(WaterQnty);
            stream.Write(WaterTemp);
            stream.Write((byte)ProdType);
            stream.Write(DoubleProd);
            stream.Write(ProductKeyId);
            stream.Write((byte)BeanHopp);
            // compatibility
            stream.Write((byte)OutSide);
            stream.Write((byte)ProdAbort);
            stream.Write(GrindAdjustLeft);
            stream.Write(GrindAdjustRight);
            stream.Write((byte)RefExtractTime);
            // V1 not encoded

            // V2
            stream.Write(MilkTemp);
            stream.Write(SteamPress);
            stream.Write(MilkTime);
            stream.Write(RpmFoam);
            stream.Write(RpmMilk);
            // BoilerTemp is written here, inside the V2 group, not next to WaterTemp; FromArrayApi
            // reads it at the same position.
            stream.Write(BoilerTemp);
            stream.Write(MctTempFoam);
            stream.Write(MctTempMilk);
            stream.Write(MctTimeFoam);
            stream.Write(MctTimeMilk);
            stream.Write(MilkInputTemp);
            stream.Write(AirQuantity);

            // ProductProcess closes the V2 group and is read back at the same position.
            stream.Write((byte)ProductProcess);

            // V3
            stream.Write((byte)MilkSort);
            stream.Write(WaterBrewPressure);
            stream.Write(WaterInputTemp);
            stream.Write(CycleNumber);
            stream.Write(LastCycle);
            // V4
            stream.Write((byte)MctStatus);
            // V5
            stream.Write(PowderUnitTime);
            stream.Write(PowderUnitWaterQuantity);
            stream.Write(PowderUnitQuantity);
            stream.Write((byte)PowderUnitDispenser);
            stream.Write(VersionFlags);

            // strings
            stream.WriteTlvText(strAirQuantity);
            stream.WriteTlvText(strMctTemp);
            stream.WriteTlvText(strMctTime);
            stream.WriteTlvText(strMilkSort);
            stream.WriteTlvText(strRpm);
            stream.WriteTlvText(strMctStatus);
            stream.WriteTlvText(strMilkInputTemp);

        }

        /// <summary>
        /// Fields are overwritten in place, so any value missing from a short record keeps whatever
        /// the object held before, which need not be its initializer.
        /// </summary>
        protected override void FromArrayApi(Common.Utils.ArrayStreamReader stream)
        {
            Date.day = stream.ReadByte();
            Date.month = stream.ReadByte();
            Date.year = stream.ReadByte();
            Time.second = stream.ReadByte();
            Time.minute = stream.ReadByte();
            Time.hour = stream.ReadByte();
            CakePressBefore = stream.ReadShort();
            CakePressAfter = stream.ReadShort();
            CakePressFinal = stream.ReadShort();
            CakePressHub = stream.ReadShort();
            Side = (Defines.ProcSide_t)stream.ReadByte();
            PowderQty = stream.ReadByte();
            PwdrQntyCtrl = stream.ReadBool();
            ExtractTime = stream.ReadShort();
            WaterQnty = stream.ReadShort();
            WaterTemp = stream.ReadShort();
            ProdType = (Defines.ProductType_t)stream.ReadByte();
            DoubleProd = stream.ReadBool();
            ProductKeyId = stream.ReadByte();
            BeanHopp = (Defines.BeanHopper_t)stream.ReadByte();
            // compatibility
            OutSide = (Defines.ProcSide_t)stream.ReadByte();
            ProdAbort = (Defines.AbortType_t)stream.ReadByte();
            GrindAdjustLeft = stream.ReadShort();
            GrindAdjustRight = stream.ReadShort();
            RefExtractTime = (Defines.RefExtractTime_t)stream.ReadByte();
            // V1 not encoded

            // V2
            MilkTemp = stream.ReadByte();
            SteamPress = stream.ReadByte();
            MilkTime = stream.ReadShort();
            RpmFoam = stream.ReadShort();
            RpmMilk = stream.ReadShort();
            BoilerTemp = stream.ReadShort();
            MctTempFoam = stream.ReadByte();
            MctTempMilk = stream.ReadByte();
            MctTimeFoam = stream.ReadShort();
            MctTimeMilk = stream.ReadShort();
            MilkInputTemp = stream.ReadByte();
            AirQuantity = stream.ReadByte();

            ProductProcess = (Defines.ProductProcess_t)stream.ReadByte();

            // V3
            if (stream.BytesToRead >= 1)
            {
                MilkSort = (Defines.MilkSort_t)stream.ReadByte();
                WaterBrewPressure = stream.ReadByte();
                WaterInputTemp = stream.ReadByte();
                CycleNumber = stream.ReadUShort();
                LastCycle = stream.ReadBool();
                // V4
                MctStatus = (Defines.MCT_Status_t)stream.ReadByte();
                // V5
                PowderUnitTime = stream.ReadUShort();
                PowderUnitWaterQuantity = stream.ReadUShort();
                PowderUnitQuantity = stream.ReadByte();
                PowderUnitDispenser = (Defines.PowderUnitDispenser_t)stream.ReadByte();
                VersionFlags = stream.ReadByte();

                // strings
                strAirQuantity = stream.ReadTlvText();
                strMctTemp = stream.ReadTlvText();
                strMctTime = stream.ReadTlvText();
                strMilkSort = stream.ReadTlvText();
                strRpm = stream.ReadTlvText();
                strMctStatus = stream.ReadTlvText();
                strMilkInputTemp = stream.ReadTlvText();
            }

        }
        /// <summary>
        /// Joins the numbers with semicolons: {3, 5, 7} gives "3;5;7" and an empty array gives an
        /// empty string. A null array throws inside the try, and the catch also returns an empty
        /// string.
        /// </summary>
        private string ConvertTostring(int[] data)
        {
            try
            {
                return String.Join(";", data.Select(e => e.ToString()).ToArray());
            }
            catch { }
            return "";
        }
        /// <summary>
        /// Works like the integer version but formats each value with the given pattern under the
        /// invariant culture, so the decimal separator is always a dot.
        /// </summary>
        private string ConvertTostring(double[] data, string format)
        {
            try
            {
                return String.Join(";", data.Select(e => e.ToString(format, CultureInfo.InvariantCulture)).ToArray());
            }
            catch { }
            return "";
        }

        /// <summary>
        /// A single element that fails to parse discards the whole list, so "1.5;x" returns an
        /// empty array. An empty string does too, because splitting it yields one empty element
        /// that Double.Parse rejects.
        /// </summary>
        private double[] ToDoubleList(string data)
        {
            try
            {
                // The numbers are written and parsed with a dot, whatever the current culture.
                return data.Split(';').ToList().Select(e => Double.Parse(e, CultureInfo.InvariantCulture)).ToArray();
            }
            catch { }
            return new double[] { };
        }

        /// <summary>
        /// Parses with the current culture, so "3;5;7" gives {3, 5, 7}. An empty string splits into
        /// one empty element, int.Parse throws, and the catch returns an empty array; null or any
        /// malformed entry gives the same result.
        /// </summary>
        private int[] ToIntList(string data)
        {
            try
            {
                return data.Split(';').ToList().Select(e => int.Parse(e)).ToArray();
            }
            catch { }
            return new int[] { };
        }

    }
}
