using Common.Utils;
using Defines = ValbeNia.Defines;
using System;

namespace ValbeNia.DataObject
{
    public class ApiProductParameter : BaseObject<ApiProductParameter>
    {
        /// <summary>
        /// The names give each layout's total length in bytes; each newer layout only adds fields
        /// at the end.
        /// </summary>
        public enum Version_t
        {
            V1_18Bytes_e,   // not used
            V2_30Bytes_e,   // latte Macchiato
            V3_32Bytes_e,   // MilkDelay
            V4_35Bytes_e,   // HotWater and Bypass quantity
            V5_36Bytes_e,   // MilkSort
            V6_38Bytes_e,        // CappuMix and Americano
        }

        /// <summary>
        /// Writing uses the newest layout unless Version is set lower; a read sets Version to the
        /// layout that was received.
        /// </summary>
        public Version_t Version = Version_t.V6_38Bytes_e;
        public Defines.ProductType_t ProductType;
        public Defines.ProductProcess_t ProductProcess;
        /// <summary>
        /// Water quantity in [mL]
        /// </summary>
        public ushort WaterQnty;
        ///<summary>
        ///Hot water quantity in [mL]
        ///</summary>
        public ushort HotWaterQnty = 0;
        /// <summary>
        /// Water sequence Americano
        /// </summary>
        public Defines.AmericanoSequence_t AmericanoSequence;
        public Defines.BeanHopper_t BeanHopper;
        /// <summary>
        /// Additional parameter: Cake thickness in [mm]
        /// </summary>
        public double CakeThickness;
        /// <summary>
        /// Press value
        /// </summary>
        public byte PowderPress;
        /// <summary>
        /// Pre-brew time in [s]
        /// </summary>
        public double PrebrewTime;
        /// <summary>
        /// Relax time in [s]
        /// </summary>
        public double RelaxTime;
        /// <summary>
        /// After press value in [s]
        /// </summary>
        public double PressAfter;
        public byte BypassQnty = 0;
        ///<summary>
        /// MilkSort
        ///</summary>
        public Defines.MilkSort_t MilkSort;
        /// <summary>
        /// Milk quantity in [mL]
        /// </summary>
        public double MilkQnty;
        public Defines.MilkTemp_t MilkTemp;
        /// <summary>
        /// Foam percentage in [%]
        /// </summary>
        public byte MilkPercent;
        public Defines.ProductSequence_t ProductSequence;
        [Obsolete("This enum has been deprecated and has been replaced with ProductSequence. Please remove all references.")]
        public Defines.MilkSequence_t MilkSequence;

        public byte LatteMacchTime = 0;
        public Defines.FoamSequence_t FoamSequence;
        /// <summary>
        /// Everfoam V2: milk output mode
        /// </summary>
        public Defines.MilkOutput_t MilkOutput;
        /// <summary>
        /// Everfoam V2: air supply at the end of production in [°C (temperature mode)|s (time mode)]
        /// </summary>
        public byte AirStopTemp = 0;
        /// <summary>
        /// Everfoam V2: Brew up period after pumps have stopped in [s]
        /// </summary>
        public double AirStopTime = 10;
        /// <summary>
        /// Everfoam V2: Milk pump speed
        /// </summary>
        public ushort PumpSpeedMilk = 100;
        /// <summary>
        /// Everfoam V2: Foam pump speed
        /// </summary>
        public ushort PumpSpeedFoam = 100;
        /// <summary>
        /// Everfoam V2: How is air quantity setting to be interpreted?
        /// </summary>
        public Defines.EverfoamMode_t EverfoamMode = Defines.EverfoamMode_t.Time_e;
        public byte AirQuantity;
        /// <summary>
        /// Time delay between Milk and Foam phases in [s]
        /// </summary>
        public double MilkDelayTime = 5; 

        public ushort SteamTime = 1;
        public byte SteamTemp = 30;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            // bytes to hold information
            stream.Write((byte)ProductType);
            stream.Write((byte)ProductProcess);
            stream.Write(WaterQnty);
            stream.Write((byte)BeanHopper);
            // Fractional values are sent in tenths, so 2.35 mm becomes round(23.5), which is 24
            // under banker's rounding.
            stream.Write((ushort)Math.Round(CakeThickness * 10));
            stream.Write(PowderPress);
            // One byte in tenths limits these times to 25.5 s; larger values wrap around.
            stream.Write((byte)Math.Round(PrebrewTime * 10));
            stream.Write((byte)Math.Round(RelaxTime * 10));
            stream.Write((byte)(int)Math.Round(PressAfter * 10));
            stream.Write((ushort)Math.Round(MilkQnty * 10));
            stream.Write((byte)MilkTemp);
            stream.Write(MilkPercent);
            stream.Write((byte)ProductSequence);             //(uint8_t) */
            stream.Write(LatteMacchTime);  //, // (uint8_t) LatteMacchQuant

            // version 2
            stream.Write((byte)FoamSequence);
            if (Version >= Version_t.V2_30Bytes_e)
            {
                // Two-byte values are split by hand, low byte first, which keeps the order fixed.
                stream.Write((byte)(SteamTime & 0xff)); // no conversion needed [sec]
                stream.Write((byte)(SteamTime >> 8));
                stream.Write(SteamTemp);
                stream.Write((byte)EverfoamMode);
                stream.Write(AirStopTemp);         //(uint8_t)
                stream.Write((ushort)Math.Round(AirStopTime * 10));       // (uint16_t) */
                stream.Write((byte)(PumpSpeedMilk & 0xff));
                stream.Write((byte)(PumpSpeedMilk >> 8));
                stream.Write((byte)(PumpSpeedFoam & 0xff));
                stream.Write((byte)(PumpSpeedFoam >> 8));
                stream.Write(AirQuantity);
            }

            // version 3
            if(Version >= Version_t.V3_32Bytes_e)
            {
                // For example, 5 s becomes 50, sent as 0x32 then 0x00.
                stream.Write((byte)((int)Math.Round(10 * MilkDelayTime) & 0xff));
                stream.Write((byte)((int)Math.Round(10 * MilkDelayTime) >> 8));
            }

            // version 4
            if (Version >= Version_t.V4_35Bytes_e)
            {
                stream.Write((byte)(HotWaterQnty & 0xff));
                stream.Write((byte)(HotWaterQnty >> 8));
                stream.Write(BypassQnty);
            }
            // version 5
            if (Version >= Version_t.V5_36Bytes_e)
            {
                stream.Write((byte)MilkSort);
            }
            // version 6
            if (Version >= Version_t.V6_38Bytes_e)
            {
                stream.Write((byte)MilkOutput);    //(uint8_t)
                stream.Write((byte)AmericanoSequence);       //(uint8_t)    
            }
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            // no version bytes available so assume minimum length
            Version = Version_t.V1_18Bytes_e;
            ProductType = (Defines.ProductType_t)stream.ReadByte();
            ProductProcess = (Defines.ProductProcess_t)stream.ReadByte();
            WaterQnty = stream.ReadUShort();
            BeanHopper = (Defines.BeanHopper_t)stream.ReadByte();
            // Reads back the tenths written by ToArrayApi; 24 becomes 2.4.
            CakeThickness = stream.ReadShort() / 10.0;
            PowderPress = stream.ReadByte();
            PrebrewTime = stream.ReadByte() / 10.0;
            RelaxTime = stream.ReadByte() / 10.0;
            PressAfter = stream.ReadByte() / 10.0;
            MilkQnty = stream.ReadShort() / 10.0;
            MilkTemp = (Defines.MilkTemp_t)stream.ReadByte();
            MilkPercent = stream.ReadByte();
            ProductSequence = (Defines.ProductSequence_t)stream.ReadByte();
            LatteMacchTime = stream.ReadByte();

            // version 2
            FoamSequence = (Defines.FoamSequence_t)stream.ReadByte();
            // The V2 block is 12 bytes: 2+1+1+1+2+2+2+1.
            if (stream.BytesToRead >= 12)
            {
                Version = Version_t.V2_30Bytes_e;
                SteamTime = stream.ReadUShort();  // no conversion needed
                SteamTemp = stream.ReadByte();
                EverfoamMode = (Defines.EverfoamMode_t)stream.ReadByte();
                AirStopTemp = stream.ReadByte();
                AirStopTime = stream.ReadShort() / 10.0;
                PumpSpeedMilk = stream.ReadUShort();
                PumpSpeedFoam = stream.ReadUShort();
                AirQuantity = stream.ReadByte();
            }

            // version 3
            if (stream.BytesToRead >= 2)
            {
                // only version 3 present
                Version = Version_t.V3_32Bytes_e;
                MilkDelayTime = stream.ReadShort() / 10.0;
            }

            // version 4
            if (stream.BytesToRead >= 3)
            {
                Version = Version_t.V4_35Bytes_e;
                HotWaterQnty = stream.ReadUShort();   
                BypassQnty = stream.ReadByte();
            }

            // version 5
            if (stream.BytesToRead >= 1)
            {
                Version = Version_t.V5_36Bytes_e;
                MilkSort = (Defines.MilkSort_t)stream.ReadByte();
            }

            // version 6
            if (stream.BytesToRead >= 2)
            {
                Version = Version_t.V6_38Bytes_e;
                MilkOutput = (Defines.MilkOutput_t)stream.ReadByte();       // must stay in version 6
                AmericanoSequence = (Defines.AmericanoSequence_t)stream.ReadByte();
            }

        }
    }
}
