/*
 * Checks that each payload's ToArrayApi and CreateFromArrayApi agree. Most tests then cut the
 * bytes short, as an older machine would send them. Fields past the cut must come back at their
 * constructor defaults. A cut inside a required block must give null, or, for the machine
 * counters, an object of zeros. The last tests pin culture-independent text, version ordering, and
 * the empty output of out-of-range dates and times.
 */
using System;
using System.Globalization;
using System.Linq;
using ValbeNia.DataObject;
using ValbeNia.Defines;
using Xunit;
using Version_t = ValbeNia.DataObject.ApiProductParameter.Version_t;

namespace ValbeNia.Tests
{
    /// <summary>
    /// Each payload's ToArrayApi and CreateFromArrayApi agree, field for field and version for version.
    /// </summary>
    public class DataObjectTests
    {
        [Fact]
        public void ProductParameterVersionsByLength()
        {
            // Indexed by (int)version, so Version_t's values must run 0..5 in the same order as
            // these lengths; a new version needs its length added here.
            var lengths = new[] { 18, 30, 32, 35, 36, 38 };
            // Enum.GetValues returns the values in ascending order, so every layout from the
            // shortest to the longest is written and read back.
            foreach (Version_t version in Enum.GetValues<Version_t>())
            {
                var written = new ApiProductParameter
                {
                    Version = version, ProductType = ProductType_t.LatteMacchiato_e, WaterQnty = 300, CakeThickness = 2.4, PrebrewTime = 15,
                    SteamTime = 260, PumpSpeedMilk = 300, MilkDelayTime = 2.5, HotWaterQnty = 700, BypassQnty = 9,
                    MilkSort = MilkSort_t.MlkSortThree_e, AmericanoSequence = (AmericanoSequence_t)1,
                };
                byte[] data = written.ToArrayApi();
                Assert.Equal(lengths[(int)version], data.Length);

                var read = ApiProductParameter.CreateFromArrayApi(data);
                Assert.Equal(version, read.Version);
                // CakeThickness and PrebrewTime are compared for exact double equality, so 2.4 and
                // 15 must survive the encoding unchanged in every version.
                Assert.Equal((ProductType_t.LatteMacchiato_e, (ushort)300, 2.4, 15.0), (read.ProductType, read.WaterQnty, read.CakeThickness, read.PrebrewTime));
                // A fresh object supplies each field's constructor default, which is what a field
                // beyond the version's length must read back as.
                var blank = new ApiProductParameter();
                // The >= checks rely on Version_t being ordered by length. For example,
                // V3_32Bytes_e gets SteamTime, PumpSpeedMilk and MilkDelayTime back, but blank
                // values for the V4 and later fields.
                Assert.Equal(version >= Version_t.V2_30Bytes_e ? ((ushort)260, (ushort)300) : (blank.SteamTime, blank.PumpSpeedMilk), (read.SteamTime, read.PumpSpeedMilk));
                Assert.Equal(version >= Version_t.V3_32Bytes_e ? 2.5 : blank.MilkDelayTime, read.MilkDelayTime);
                Assert.Equal(version >= Version_t.V4_35Bytes_e ? ((ushort)700, (byte)9) : (blank.HotWaterQnty, blank.BypassQnty), (read.HotWaterQnty, read.BypassQnty));
                Assert.Equal(version >= Version_t.V5_36Bytes_e ? MilkSort_t.MlkSortThree_e : blank.MilkSort, read.MilkSort);
                Assert.Equal(version >= Version_t.V6_38Bytes_e ? (AmericanoSequence_t)1 : blank.AmericanoSequence, read.AmericanoSequence);
            }
        }

        [Fact]
        public void MachineCounterLengths()
        {
            // The values sit in fields on both sides of each length boundary tested below, so a
            // field decoded from the wrong offset shows up as a nonzero value.
            var written = new ApiMachineCounter { totalWaterQuantity = 1, counterMilkCyclesRight = 2, resetDate = new Date_t { day = 3, month = 4, year = 26 }, resetTime = new Time_t { hour = 5 }, absoluteCounter = 6, timePowder = 7, totalPowderQuantityLeft = 8, totalPowderQuantityRight = 9 };
            byte[] data = written.ToArrayApi();
            Assert.Equal(136, data.Length);

            // At 124 bytes the base block ends after absoluteCounter, so the powder fields stay 0.
            // The year byte 26 prints as 2026 and hour 5 prints as "05:00:00".
            var at124 = ApiMachineCounter.CreateFromArrayApi(data.Take(124).ToArray());
            Assert.Equal((1u, 2u, "03.04.2026", "05:00:00", 6u, 0u, 0u), (at124.totalWaterQuantity, at124.counterMilkCyclesRight, at124.resetDate.ToString(), at124.resetTime.ToString(), at124.absoluteCounter, at124.timePowder, at124.totalPowderQuantityLeft));
            // Four more bytes bring only timePowder; the powder quantities need the full 136.
            var at128 = ApiMachineCounter.CreateFromArrayApi(data.Take(128).ToArray());
            Assert.Equal((7u, 0u), (at128.timePowder, at128.totalPowderQuantityRight));
            var at136 = ApiMachineCounter.CreateFromArrayApi(data);
            Assert.Equal((7u, 8u, 9u), (at136.timePowder, at136.totalPowderQuantityLeft, at136.totalPowderQuantityRight));

            // One byte below the base block still gives an object, not null (the field reads would
            // throw on null), and every counter is left at 0.
            var below = ApiMachineCounter.CreateFromArrayApi(data.Take(123).ToArray());
            Assert.Equal((0u, 0u), (below.totalWaterQuantity, below.absoluteCounter));
        }

        [Fact]
        public void StatusNibblesKeyIdsAndFlags()
        {
            var written = new ApiStatus { MachineMode = 0x80 };
            written.CoffeeMilkL = new ApiStatus.CoffeeMilkModule_t { status = ModuleStatus_t.OnlyMilkUnitReady, action = ModuleAction_t.ActionPreheat_e, process = ProductProcess_t.ProProcLearnMilk_e, exactCoffeeAction = ExactCoffeeAction_t.Dispensing_e, exactMilkAction = (ExactMilkAction_t)2, productKeyId = 11 };
            written.CoffeeMilkR = new ApiStatus.CoffeeMilkModule_t { status = ModuleStatus_t.Ready_e, exactCoffeeAction = ExactCoffeeAction_t.Grinding_e, exactMilkAction = (ExactMilkAction_t)3 };
            written.Water = new ApiStatus.WaterModule_t { status = ModuleStatus_t.Undef_e, action = ModuleAction_t.ActionPumping_e, productKeyIdRight = 22 };
            written.HasPendingSelectorProductRight = true;
            byte[] data = written.ToArrayApi();
            // Pins the first seven bytes and the two at offsets 11 and 12 to fixed values, so any
            // change in how module fields and flags are packed fails here before the round-trip
            // checks.
            Assert.Equal(new byte[] { 0x80, 0xC3, 0x01, 0x00, 0x00, 0x7F, 80 }, data.Take(7));
            Assert.Equal(new byte[] { 0x41, 0x23 }, data.Skip(11).Take(2));

            var read = ApiStatus.CreateFromArrayApi(data);
            // Equality of the module structs compares every field, including the nibbles and key
            // ids.
            Assert.Equal(written.CoffeeMilkL, read.CoffeeMilkL);
            Assert.Equal(written.CoffeeMilkR, read.CoffeeMilkR);
            Assert.Equal(written.Water, read.Water);
            // Only the right flag was set, so the left and right pending flags must occupy
            // separate bits.
            Assert.Equal((false, true), (read.HasPendingSelectorProductLeft, read.HasPendingSelectorProductRight));

            // Without the six key ids the byte left over is the flag byte; a message truncated
            // within its required bytes is no status.
            var old = ApiStatus.CreateFromArrayApi(data.Take(13).Append((byte)1).ToArray());
            // The flag byte 1 appended after 13 bytes is read as the left pending flag, and the
            // key ids fall back to 0.
            Assert.Equal((0, true), (old.CoffeeMilkL.productKeyId, old.HasPendingSelectorProductLeft));
            Assert.Null(ApiStatus.CreateFromArrayApi(data.Take(3).ToArray()));
        }

        [Fact]
        public void ProductDumpWithoutV3AndItsLists()
        {
            var written = new ApiProductDump { Side = ProcSide_t.Right_e, ProdType = ProductType_t.Powder_e, BoilerTemp = 95, ProductProcess = ProductProcess_t.ProProcPowder_e, CycleNumber = 1234, PowderUnitDispenser = PowderUnitDispenser_t.Right_e };
            // 2.25 comes back within 0.11 of 2.2, a tolerance that also accepts 2.3, so the
            // rounding direction of the times is not pinned.
            written.MctTimeList = new[] { 1.5, 2.25 };
            written.MilkSortList = new[] { MilkSort_t.MlkSortTwo_e, MilkSort_t.MlkSortNoMilk_e };
            byte[] data = written.ToArrayApi();

            var read = ApiProductDump.CreateFromArrayApi(data);
            Assert.Equal((ProcSide_t.Right_e, ProductType_t.Powder_e, (short)95, ProductProcess_t.ProProcPowder_e, (ushort)1234, PowderUnitDispenser_t.Right_e), (read.Side, read.ProdType, read.BoilerTemp, read.ProductProcess, read.CycleNumber, read.PowderUnitDispenser));
            Assert.Equal(new[] { 1.5, 2.2 }, read.MctTimeList, (a, b) => Math.Abs(a - b) < 0.11);
            Assert.Equal(written.MilkSortList, read.MilkSortList);
            // RpmList was never set and must read back as an empty list; a null list would fail
            // Assert.Empty.
            Assert.Empty(read.RpmList);

            // Under a culture with a decimal comma the times are still written and read with a dot.
            var culture = CultureInfo.CurrentCulture;
            // Under "de-DE" the decimal separator is a comma, so a parse or format that uses the
            // current culture would change the times.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(new[] { 1.5, 2.2 }, ApiProductDump.CreateFromArrayApi(data).MctTimeList, (a, b) => Math.Abs(a - b) < 0.11);
                Assert.Equal("1.5", new ApiProductDump { MctTimeList = new[] { 1.5 } }.strMctTime);
            }
            finally
            {
                // Restoring the culture matters because tests in this assembly run one after
                // another on shared process state.
                CultureInfo.CurrentCulture = culture;
            }

            // The base block ends with the product process: 53 bytes.
            var old = ApiProductDump.CreateFromArrayApi(data.Take(53).ToArray());
            // The 53-byte base block keeps ProductProcess. Everything after it comes back at its
            // default, and strMctTime is "" rather than null.
            Assert.Equal((ProductProcess_t.ProProcPowder_e, (ushort)0, MilkSort_t.MlkSortUndef_e, PowderUnitDispenser_t.Undef_e, ""), (old.ProductProcess, old.CycleNumber, old.MilkSort, old.PowderUnitDispenser, old.strMctTime));
            // 60 bytes runs past the base block but stops inside what follows, and such a partial
            // extension gives null instead of a half-read dump.
            Assert.Null(ApiProductDump.CreateFromArrayApi(data.Take(60).ToArray()));
        }

        [Fact]
        public void SelectorProducts()
        {
            // IsEmpty encodes to no bytes at all, whatever ProdId holds, and zero bytes decode
            // back to IsEmpty.
            Assert.Empty(new ApiDoSelectorProduct { IsEmpty = true, ProdId = 4 }.ToArrayApi());
            Assert.True(ApiDoSelectorProduct.CreateFromArrayApi(new byte[0]).IsEmpty);
            var chosen = ApiDoSelectorProduct.CreateFromArrayApi(new ApiDoSelectorProduct { ProdId = 4, MilkSort = SelectorMilkSort_t.Two_e, PowderDispenser = SelectorPowderDispenser_t.Right_e }.ToArrayApi());
            Assert.Equal((false, (byte)4, SelectorMilkSort_t.Two_e, SelectorPowderDispenser_t.Right_e), (chosen.IsEmpty, chosen.ProdId, chosen.MilkSort, chosen.PowderDispenser));

            byte[] data = new ApiSelectorProduct { Side = ProcSide_t.Right_e, ProdId = 9, CakeThickness = 12.34, ProductNbr = -2, ProductPrice = 3.5, MilkTemperature = 65, PowderDispenser = PowderUnitDispenser_t.BothAlternate_e }.ToArrayApi();
            var read = ApiSelectorProduct.CreateFromArrayApi(data);
            // CakeThickness 12.34 reads back as exactly 12.3, so one decimal is kept. ProductNbr
            // -2 shows the field is signed.
            Assert.Equal((ProcSide_t.Right_e, 9, 12.3, -2, 3.5, 65, PowderUnitDispenser_t.BothAlternate_e), (read.Side, read.ProdId, read.CakeThickness, read.ProductNbr, read.ProductPrice, read.MilkTemperature, read.PowderDispenser));
            var withoutDispenser = ApiSelectorProduct.CreateFromArrayApi(data.Take(data.Length - 1).ToArray());
            // Without its last byte the dispenser reads as Left_e, while MilkTemperature before it
            // is unaffected.
            Assert.Equal((65, PowderUnitDispenser_t.Left_e), (withoutDispenser.MilkTemperature, withoutDispenser.PowderDispenser));
        }

        [Fact]
        public void ShortRinseDumpGivesNull()
        {
            byte[] data = new ApiRinseDump { rinseType = RinseType_t.FlowRate_e, americanoFlowRateRight = 512 }.ToArrayApi();
            Assert.Equal(512, ApiRinseDump.CreateFromArrayApi(data).americanoFlowRateRight);
            // Unlike the counters, a rinse dump one byte short gives null.
            Assert.Null(ApiRinseDump.CreateFromArrayApi(data.Take(data.Length - 1).ToArray()));
        }

        [Fact]
        public void VersionOrdering()
        {
            var version = ApiVersion.CreateFromArrayApi(new byte[] { 1, 2, 3 });
            // 1.2.3 ranks above 1.1.255, so the minor number is compared before the patch number.
            Assert.True(version > new ApiVersion(1, 1, 255));
            Assert.True(version < new ApiVersion(2, 0, 0));
            Assert.True(version >= new ApiVersion(1, 2, 3) && version <= new ApiVersion(1, 2, 3));
            Assert.False(version < new ApiVersion(1, 2, 2));
        }

        [Fact]
        public void DateAndTimeOutOfRangePrintNothing()
        {
            // Day 0 and day 32 are out of range and print as "", in both the long and the short
            // form.
            Assert.Equal("", new Date_t { day = 0, month = 1, year = 26 }.ToString());
            Assert.Equal("", new Date_t { day = 32, month = 1, year = 26 }.ToShortString());
            // The short form keeps the two-digit year.
            Assert.Equal("31.12.26", new Date_t { day = 31, month = 12, year = 26 }.ToShortString());
            // Hour 24 is out of range and prints as "", while 23:05:09 pads each part to two
            // digits.
            Assert.Equal("", new Time_t { hour = 24 }.ToString());
            Assert.Equal("23:05:09", new Time_t { hour = 23, minute = 5, second = 9 }.ToString());
        }
    }
}
