/*
 * Serializes a fixed block of machine totals, cycle counters, running times and the last reset
 * date and time, as four-byte values with two four-byte date and time groups in the middle. The
 * writer always emits every field. The reader accepts shorter blocks: it needs the first 124 bytes
 * and reads the last three counters only if enough bytes remain. Nothing in the stream tags the
 * values, so the field order in both methods must match exactly.
 */
using Defines = ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    public class ApiMachineCounter : BaseObject<ApiMachineCounter>
    {
        public uint totalWaterQuantity;
        public uint totalWaterProducts;
        public uint totalWaterRinse;
        public uint totalWaterCleaning;
        public uint totalCoffeeBeanQuantity;
        public uint totalCoffeeBeansRear;
        public uint totalCoffeeBeansFront;
        public uint totalCoffeePowderChute;
        public uint counterCleaning;
        public uint counterBrewCyclesLeft;
        public uint counterBrewCyclesRight;
        public uint counterRinseOrCleanCyclesLeft;
        public uint counterRinseOrCleanCyclesRight;
        public uint timeMilk;
        public uint timeBoilerHeatingLeft;
        public uint timeBoilerHeatingRight;
        public uint timeHotWater;
        public uint timeSteamLeft;
        public uint timeSteamRight;
        public uint timeSteamBoilerHeat1;
        public uint timeSteamBoilerHeat2;
        public uint timeAirPump;
        public uint counterMilkCyclesLeft;
        public uint counterMilkCyclesRight;
        /// <summary>
        /// The reset date and time are carried part by part, and each part is read back as one
        /// byte.
        /// </summary>
        public Defines.Date_t resetDate;
        public Defines.Time_t resetTime;
        public uint timeMilkSteamLeft;
        public uint timeMilkSteamRight;
        public uint totalCoffeeBeansGrinderAdjustment;
        public uint absoluteCounter;
        public uint timePowder;
        public uint totalPowderQuantityLeft;
        public uint totalPowderQuantityRight;

        /// <summary>
        /// Always writes 136 bytes, including the zero slot and both padding bytes, whatever values
        /// are set.
        /// </summary>
        protected override void ToArrayApi(Common.Utils.ArrayStreamWriter stream)
        {
            stream.Write(totalWaterQuantity);
            stream.Write(totalWaterProducts);
            stream.Write(totalWaterRinse);
            stream.Write(totalWaterCleaning);
            // A zero word fills the fifth slot, between the water totals and the coffee bean
            // totals, so every later field keeps its position.
            stream.Write((uint)0);
            stream.Write(totalCoffeeBeanQuantity);
            stream.Write(totalCoffeeBeansRear);
            stream.Write(totalCoffeeBeansFront);
            stream.Write(totalCoffeePowderChute);
            stream.Write(counterCleaning);
            stream.Write(counterBrewCyclesLeft);
            stream.Write(counterBrewCyclesRight);
            stream.Write(counterRinseOrCleanCyclesLeft);
            stream.Write(counterRinseOrCleanCyclesRight);
            stream.Write(timeMilk);
            stream.Write(timeBoilerHeatingLeft);
            stream.Write(timeBoilerHeatingRight);
            stream.Write(timeHotWater);
            stream.Write(timeSteamLeft);
            stream.Write(timeSteamRight);
            stream.Write(timeSteamBoilerHeat1);
            stream.Write(timeSteamBoilerHeat2);
            stream.Write(timeAirPump);
            stream.Write(counterMilkCyclesLeft);
            stream.Write(counterMilkCyclesRight);
            // The date and the time each take three bytes plus a padding byte, which keeps the
            // values after them on four-byte steps.
            stream.Write(resetDate.day);
            stream.Write(resetDate.month);
            stream.Write(resetDate.year);
            stream.Write((byte)0); //padding
            stream.Write(resetTime.second);
            stream.Write(resetTime.minute);
            stream.Write(resetTime.hour);
            stream.Write((byte)0); //padding
            stream.Write(timeMilkSteamLeft);
            stream.Write(timeMilkSteamRight);
            stream.Write(totalCoffeeBeansGrinderAdjustment);
            stream.Write(absoluteCounter);
            stream.Write(timePowder);
            stream.Write(totalPowderQuantityLeft);
            stream.Write(totalPowderQuantityRight);
        }

        protected override void FromArrayApi(Common.Utils.ArrayStreamReader stream)
        {
            // The 124 bytes are the fixed part up to absoluteCounter: 25 four-byte values (100
            // bytes), the date and time groups (8 bytes) and 4 more values (16 bytes). A shorter
            // block leaves every field unchanged.
            if(stream.BytesToRead >= 124)
            {
                totalWaterQuantity = stream.ReadUInt();
                totalWaterProducts = stream.ReadUInt();
                totalWaterRinse = stream.ReadUInt();
                totalWaterCleaning = stream.ReadUInt();
                // Discards the fifth slot, which the writer fills with zero.
                stream.ReadUInt();
                totalCoffeeBeanQuantity = stream.ReadUInt();
                totalCoffeeBeansRear = stream.ReadUInt();
                totalCoffeeBeansFront = stream.ReadUInt();
                totalCoffeePowderChute = stream.ReadUInt();
                counterCleaning = stream.ReadUInt();
                counterBrewCyclesLeft = stream.ReadUInt();
                counterBrewCyclesRight = stream.ReadUInt();
                counterRinseOrCleanCyclesLeft = stream.ReadUInt();
                counterRinseOrCleanCyclesRight = stream.ReadUInt();
                timeMilk = stream.ReadUInt();
                timeBoilerHeatingLeft = stream.ReadUInt();
                timeBoilerHeatingRight = stream.ReadUInt();
                timeHotWater = stream.ReadUInt();
                timeSteamLeft = stream.ReadUInt();
                timeSteamRight = stream.ReadUInt();
                timeSteamBoilerHeat1 = stream.ReadUInt();
                timeSteamBoilerHeat2 = stream.ReadUInt();
                timeAirPump = stream.ReadUInt();
                counterMilkCyclesLeft = stream.ReadUInt();
                counterMilkCyclesRight = stream.ReadUInt();
                resetDate.day = stream.ReadByte();
                resetDate.month = stream.ReadByte();
                resetDate.year = stream.ReadByte();
                // Skips the padding byte after the date; the same is done after the time.
                stream.ReadByte();
                resetTime.second = stream.ReadByte();
                resetTime.minute = stream.ReadByte();
                resetTime.hour = stream.ReadByte();
                stream.ReadByte();
                timeMilkSteamLeft = stream.ReadUInt();
                timeMilkSteamRight = stream.ReadUInt();
                totalCoffeeBeansGrinderAdjustment = stream.ReadUInt();
                absoluteCounter = stream.ReadUInt();
                // The tail is optional. With 128 bytes only timePowder is read, and with 136
                // bytes, as ToArrayApi writes, all three values are read. With 132 bytes
                // timePowder is set but both powder totals stay unchanged, because that pair is
                // read only together.
                if (stream.BytesToRead >= 4)
                    timePowder = stream.ReadUInt();
                if (stream.BytesToRead >= 8)
                {
                    totalPowderQuantityLeft = stream.ReadUInt();
                    totalPowderQuantityRight = stream.ReadUInt();
                }
            }
        }
    }
}
