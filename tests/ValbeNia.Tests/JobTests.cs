using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Common.Utils;
using Leader.Services;
using ValbeNia.DataObject;
using ValbeNia.Defines;
using ValbeNia.Services;
using Xunit;

namespace ValbeNia.Tests
{
    /// <summary>
    /// One test a job of JOBS.md, through ValbeNiaService and the machine stand-in.
    /// </summary>
    public class JobTests : IClassFixture<MachineFixture>
    {
        private readonly MachineFixture machine;
        private readonly ValbeNiaService service;

        public JobTests(MachineFixture machine)
        {
            this.machine = machine;
            service = machine.Service;
            // Job01 and Job02 end with the service disconnected, so later tests would otherwise
            // fail at their first call.
            if (!service.SerialService.IsConnected)
                Assert.True(service.SerialService.Connect(machine.ApiPort));
        }

        [Fact]
        public void Job01_ConnectAndDisconnect()
        {
            service.SerialService.Disconnect();
            Assert.False(service.SerialService.IsConnected);
            // Linux names its ports /dev/tty…, so the COMn auto-connect finds none.
            Assert.Empty(((ISerialPort)service).GetPortNames());
            Assert.False(service.SerialService.AutoConnect());

            Assert.True(service.SerialService.Connect(machine.ApiPort));
            Assert.True(service.SerialService.IsConnected);
            Assert.Equal(machine.ApiPort, service.SerialService.PortName);
            // A failed Connect after a working one leaves the service disconnected, so the old
            // link is dropped before the new port is tried.
            Assert.False(service.SerialService.Connect("/nonexistent/port"));
            Assert.False(service.SerialService.IsConnected);
        }

        [Fact]
        public void Job02_KeepTheLink()
        {
            // op_last is private and holds the ticks of the last exchange; moving it back in time
            // stands in for waiting that long.
            var opLast = typeof(ValbeNiaService).GetField("op_last", BindingFlags.NonPublic | BindingFlags.Instance);
            // With the last exchange 6 seconds back, the service sends a keep-alive GetStatus and
            // stays connected.
            machine.AssertReceived("GetStatus", () => opLast.SetValue(service, DateTime.Now.AddSeconds(-6).Ticks));
            Assert.True(service.SerialService.IsConnected);

            // At 61 seconds of silence the service gives up the link and falls back to
            // auto-connect, which on Linux finds nothing.
            opLast.SetValue(service, DateTime.Now.AddSeconds(-61).Ticks);
            Assert.True(SpinWait.SpinUntil(() => !service.SerialService.IsConnected, 2000));
            Assert.True(SpinWait.SpinUntil(() => machine.Log.Contains("Debug: COM: Start Auto-Connect mechanism"), 2000));

            // A public call connects on demand; here no COMn port answers, so it fails.
            Assert.False(service.GetSensorValues(out _));
            Assert.True(machine.Log.Contains("Error: SerialService not CONNECTED"));
        }

        [Fact]
        public void Job03_ComPortSetting()
        {
            // The setter writes through to the shared configuration, and the getter reads it live,
            // so a changed setting is seen at once.
            service.ComPort = 7;
            Assert.Equal("7", machine.Configuration["Sysalio:ComPort"]);
            machine.Configuration["Sysalio:ComPort"] = "3";
            Assert.Equal(3, service.ComPort);
        }

        [Fact]
        public void Job04_ApiVersion()
        {
            Assert.True(service.GetVersion(out ApiVersion version));
            Assert.Equal("1.1.9", version.ToString());
        }

        [Fact]
        public void Job05_MachineStatus()
        {
            Assert.True(service.GetStatus(out ApiStatus status));
            Assert.Equal(ModuleStatus_t.Ready_e, status.Water.status);
        }

        [Fact]
        public void Job06_MakeAProduct()
        {
            var product = new ApiProductParameter { ProductType = ProductType_t.Espresso_e, ProductProcess = ProductProcess_t.ProProcSteam_e, WaterQnty = 35 };
            machine.AssertReceived("DoProduct side=Right_e product=Espresso_e process=ProProcSteam_e water=35", () => Assert.True(service.DoProduct(ProcSide_t.Right_e, product)));

            Assert.True(service.GetStatus(out ApiStatus status));
            Assert.Equal(ModuleAction_t.ActionStarted_e, status.SteamR.action);
            // A product sent by its parameters shows up under the steam module with the special
            // steam-right key id, not a display id.
            Assert.Equal((byte)SpecialProductKeyID_t.ApiProductSteamRight_e, status.SteamR.productKeyId);
        }

        [Fact]
        public void Job07_ProductOfDisplay()
        {
            machine.AssertReceived("DoProductOfDisplay side=Left_e productId=4", () => Assert.True(service.DoProductOfDisplay(ProcSide_t.Left_e, 4)));

            Assert.True(service.GetStatus(out ApiStatus status));
            Assert.Equal(ProductProcess_t.ProProcWater_e, status.Water.process);
            Assert.Equal(4, status.Water.productKeyIdLeft);
        }

        [Fact]
        public void Job08_ProductParameters()
        {
            Assert.True(service.GetProductParameters(out ApiProductParameter product, ProcSide_t.Right_e, 2));
            Assert.Equal(ProductType_t.Coffee_e, product.ProductType);
            Assert.Equal(120, product.WaterQnty);
            Assert.Equal(6.0, product.CakeThickness);

            Assert.False(service.GetProductParameters(out product, ProcSide_t.Right_e, 99));
            // An unknown product number makes the call return false and leaves the out value null.
            Assert.Null(product);
        }

        [Fact]
        public void Job09_Rinse()
        {
            Assert.True(service.GetMachineCounters(out ApiMachineCounter before));
            machine.AssertReceived("DoRinse side=Right_e", () => Assert.True(service.DoRinse(ProcSide_t.Right_e)));
            Assert.True(service.GetMachineCounters(out ApiMachineCounter after));
            // Both counter readings are taken within the test, so it passes whatever earlier tests
            // have already counted.
            Assert.Equal(before.counterRinseOrCleanCyclesRight + 1, after.counterRinseOrCleanCyclesRight);
        }

        [Fact]
        public void Job10_RinseDump()
        {
            machine.AssertReceived("DoRinse side=Left_e", () => Assert.True(service.DoRinse(ProcSide_t.Left_e)));
            Assert.True(service.GetRinseDump(out ApiRinseDump dump));
            // The dump reflects the left rinse just started, reported as WarmLeft_e.
            Assert.Equal(RinseType_t.WarmLeft_e, dump.rinseType);
        }

        [Fact]
        public void Job11_Stop()
        {
            machine.AssertReceived("DoProductOfDisplay side=Left_e productId=1", () => Assert.True(service.DoProductOfDisplay(ProcSide_t.Left_e, 1)));
            machine.AssertReceived("Stop process=CoffeeLeft_e", () => Assert.True(service.DoStop(StopProcess_t.CoffeeLeft_e)));

            Assert.True(service.GetStatus(out ApiStatus status));
            Assert.Equal(ModuleAction_t.ActionIdle_e, status.CoffeeMilkL.action);
            // After the stop, the left coffee module is idle and its key id is cleared to 0.
            Assert.Equal(0, status.CoffeeMilkL.productKeyId);
        }

        [Fact]
        public void Job12_Cleaning()
        {
            Assert.True(service.GetMachineCounters(out ApiMachineCounter before));
            machine.AssertReceived("StartCleaning", () => Assert.True(service.StartCleaning()));
            Assert.True(service.GetMachineCounters(out ApiMachineCounter after));
            Assert.Equal(before.counterCleaning + 1, after.counterCleaning);
        }

        [Fact]
        public void Job13_Requests()
        {
            Assert.True(service.SetDateTime(new ApiDateTime { Year = 2026, Month = 12, Day = 13 }, out _));
            Assert.True(service.GetRequests(out ApiRequests requests));
            // Setting the date and time clears the machine's pending date-time request.
            Assert.DoesNotContain(CpuRequest_t.ReqDateTime_e, requests.Requests);
        }

        [Fact]
        public void Job14_MilkOutletRinse()
        {
            machine.AssertReceived("MilkOutletRinse side=Left_e default", () => Assert.True(service.DoMilkOutletRinse(ProcSide_t.Left_e)));
            var rinse = new ApiMilkOutletRinse { RinseMode = MilkOutletRinseMode_t.OnlyTubes_e, BackRinseTime = 7 };
            machine.AssertReceived("MilkOutletRinse side=Right_e mode=OnlyTubes_e backRinseTime=7", () => Assert.True(service.DoMilkOutletRinse(ProcSide_t.Right_e, rinse)));
        }

        [Fact]
        public void Job15_ScreenRinse()
        {
            machine.AssertReceived("ScreenRinse side=Right_e default", () => Assert.True(service.DoScreenRinse(ProcSide_t.Right_e)));
            var rinse = new ApiScreenRinse { Cycles = 3, Repetitions = 2 };
            machine.AssertReceived("ScreenRinse side=Left_e cycles=3 repetitions=2", () => Assert.True(service.DoScreenRinse(ProcSide_t.Left_e, rinse)));
        }

        [Fact]
        public void Job16_InfoMessages()
        {
            Assert.True(service.GetInfoMessages(out ApiInfoMessages messages));
            Assert.Equal(new[] { Warning_t.WarnCoffeeChangeWaterFilter_e }, messages.Warnings);
            Assert.Empty(messages.Errors);
        }

        [Fact]
        public void Job17_DisplayAction()
        {
            machine.AssertReceived("DisplayAction action=BeanHopperRefilled_e", () => Assert.True(service.DoDisplayAction(DisplayAction_t.BeanHopperRefilled_e)));
        }

        [Fact]
        public void Job18_ProductDump()
        {
            machine.AssertReceived("DoProductOfDisplay side=Right_e productId=2", () => Assert.True(service.DoProductOfDisplay(ProcSide_t.Right_e, 2)));
            Assert.True(service.GetProductDump(out ApiProductDump dump));
            Assert.Equal(ProductType_t.Coffee_e, dump.ProdType);
            Assert.Equal(ProcSide_t.Right_e, dump.Side);
            // The dump describes the display product just made: right side, key id 2, rear bean
            // hopper.
            Assert.Equal(2, dump.ProductKeyId);
            Assert.Equal(BeanHopper_t.Rear_e, dump.BeanHopp);
        }

        [Fact]
        public void Job19_SensorValues()
        {
            Assert.True(service.GetSensorValues(out ApiSensorValues values));
            Assert.Equal((92, 93, 12), (values.TempBoilerLeft, values.TempBoilerRight, values.SteamPressure));
        }

        [Fact]
        public void Job20_EtcCalibration()
        {
            machine.AssertReceived("DoEtcCalibration side=Right_e beanHopper=Rear_e", () => Assert.True(service.DoEtcCalibration(ProcSide_t.Right_e, BeanHopper_t.Rear_e)));
        }

        [Fact]
        public void Job21_MachineCounters()
        {
            Assert.True(service.GetMachineCounters(out ApiMachineCounter before));
            var product = new ApiProductParameter { ProductType = ProductType_t.Coffee_e, WaterQnty = 150 };
            machine.AssertReceived("DoProduct side=Left_e product=Coffee_e process=ProProcCoffee_e water=150", () => Assert.True(service.DoProduct(ProcSide_t.Left_e, product)));
            Assert.True(service.GetMachineCounters(out ApiMachineCounter after));
            Assert.Equal(before.counterBrewCyclesLeft + 1, after.counterBrewCyclesLeft);
            // totalWaterProducts grows by the product's water quantity, 150.
            Assert.Equal(before.totalWaterProducts + 150, after.totalWaterProducts);
        }

        [Fact]
        public void Job22_BlockedScreen()
        {
            machine.AssertReceived("BlockedScreenMode show picture=closed.png", () => Assert.True(service.ShowBlockedScreen("closed.png")));
            Assert.True(service.GetBlockedScreenState(out ScreensaverState_t state));
            // Showing the blocked screen sets its state to Running_e, and hiding it returns the
            // state to Idle_e.
            Assert.Equal(ScreensaverState_t.Running_e, state);

            Assert.True(service.HideBlockedScreen());
            Assert.True(service.GetBlockedScreenState(out state));
            Assert.Equal(ScreensaverState_t.Idle_e, state);
        }

        [Fact]
        public void Job23_CustomScreen()
        {
            var screen = new ApiCustomScreen();
            screen.AddLabel(new TlvLabel { text = "Welcome", posX = 10 });
            screen.AddQrCode(new TlvQrCode { content = "https://example.invalid/pay", width = 120 });
            screen.AddButton(new TlvButton { buttonId = 7, label = new TlvLabel { text = "OK" } });
            screen.AddBackGroundImage("back.png");
            // The mode printed differs by call and side: 3 for show, 2 for hide and 5 for full
            // screen in these cases. The entries arrive in the order they were added.
            machine.AssertReceived("CustomScreen show mode=3 label='Welcome' qr='https://example.invalid/pay' button=7 'OK' background='back.png'", () => Assert.True(service.ShowCustomScreen(ProcSide_t.Right_e, screen)));
            Assert.True(service.GetCustomScreenState(out int state));
            Assert.Equal(1, state);
            Assert.True(service.GetCustomScreenState2(out ValbeNiaService.CustomScreenState state2));
            // Both state getters report 1 after a show, and GetCustomScreenState reports 0 after
            // the hide.
            Assert.Equal(1, state2.result1);

            machine.AssertReceived("CustomScreen hide mode=2", () => Assert.True(service.HideCustomScreen(ProcSide_t.Left_e)));
            Assert.True(service.GetCustomScreenState(out state));
            Assert.Equal(0, state);
            machine.AssertReceived("CustomScreen show mode=5 label='Welcome' qr='https://example.invalid/pay' button=7 'OK' background='back.png'", () => Assert.True(service.ShowCustomFullScreen(ProcSide_t.Left_e, screen)));

            // A label over 255 bytes does not fit its length byte: none of the screen's entries is
            // sent, rather than entries whose framing is corrupted.
            var tooLong = new ApiCustomScreen();
            tooLong.AddLabel(new TlvLabel { text = new string('x', 300) });
            tooLong.AddButton(new TlvButton { buttonId = 7, label = new TlvLabel { text = "OK" } });
            machine.AssertReceived("CustomScreen show mode=3", () => service.ShowCustomScreen(ProcSide_t.Right_e, tooLong));
        }

        [Fact]
        public void Job24_SelectorProduct()
        {
            var selector = new ApiDoSelectorProduct { ProdId = 5, BeanHopper = SelectorBeanHopper_t.RearLeft_e, CakeThickness = SelectorCakeThickness_t.Strong_e };
            machine.AssertReceived("DoSelectorProduct side=Right_e prodId=5 beanHopper=RearLeft_e", () => Assert.True(service.DoSelectorProduct(ProcSide_t.Right_e, selector)));
            Assert.True(service.GetSelectorProduct(out ApiSelectorProduct product, ProcSide_t.Right_e));
            // The selector's Strong_e cake thickness reads back as 3.0.
            Assert.Equal((ProcSide_t.Right_e, 5, 3.0), (product.Side, product.ProdId, product.CakeThickness));

            // Without a selector object the request carries product id 0 and no bean hopper.
            machine.AssertReceived("DoSelectorProduct side=Left_e prodId=0 beanHopper=None_e", () => Assert.True(service.DoSelectorProduct(ProcSide_t.Left_e)));
            Assert.True(service.GetSelectorProduct(out product, ProcSide_t.Left_e));
            Assert.Equal(ProcSide_t.Left_e, product.Side);
        }

        [Fact]
        public void Job25_SerialNumbers()
        {
            Assert.True(service.GetSerialNumbers(out ApiSerialNumber numbers));
            Assert.Equal(("M-0001", "CPU-0001", "PL-0001", "PR-0001"), (numbers.Machine, numbers.Cpu, numbers.PanelLeft, numbers.PanelRight));
        }

        [Fact]
        public void Job26_DateAndTime()
        {
            var set = new ApiDateTime { Year = 2027, Month = 2, Day = 28, Hour = 23, Minute = 59, Second = 58, IsUtc = true };
            Assert.True(service.SetDateTime(set, out ApiDateTime answer));
            // The answer to SetDateTime echoes the value set, formatted with the UTC suffix.
            Assert.Equal("2027-02-28 23:59:58 UTC", answer.ToString());
            Assert.True(service.GetDateTime(out ApiDateTime read));
            Assert.Equal(set.ToString(), read.ToString());
        }

        [Fact]
        public void Job27_SteamFlush()
        {
            machine.AssertReceived("DoSteamFlush side=Left_e", () => Assert.True(service.DoSteamFlush(ProcSide_t.Left_e)));
        }

        [Fact]
        public void Job28_CommandsWithoutAWrapper()
        {
            var order = new ApiOrder();
            order.orderList.Add(new ApiOrder.OrderEntry { OrderId = OrderID_t.ProductParameterLeft_ProductName_e, Data = "Latte", ProductKeyId = 12 });
            // Send passes any command with a prepared payload, for commands that have no wrapper
            // on the service.
            machine.AssertReceived("SendOrder ProductParameterLeft_ProductName_e='Latte' key=12", () => Assert.True(service.ApiFunctions.Send(Command_t.SendOrder_e, 0, order.ToArrayApi())));
            Assert.True(service.ApiFunctions.SendAndGetResponse(out ApiOrder stored, Command_t.GetOrder_e));
            // Single() also proves that exactly one order entry was stored.
            Assert.Equal("Latte", stored.orderList.Single().Data);

            var text = new ApiMonitorText { LeftMonitorText = "Hello", RightMonitorText = "World" };
            machine.AssertReceived("MonitorText left='Hello' right='World'", () => Assert.True(service.ApiFunctions.Send(Command_t.MonitorText_e, 0, text.ToArrayApi())));

            // The optional-response form still decodes the version when the machine does answer.
            Assert.True(service.ApiFunctions.SendAndGetOptionalResponse(out ApiVersion version, Command_t.GetApiVersion_e));
            Assert.Equal("1.1.9", version.ToString());
        }

        [Fact]
        public void Job29_TransferEventsAndExtraWait()
        {
            var events = new List<string>();
            ApiFunctions.TransmissionDelegate start = cmd => events.Add($"start {cmd}");
            ApiFunctions.TransmissionDelegate end = cmd => events.Add($"end {cmd}");
            service.ApiFunctions.TransmissionStart += start;
            service.ApiFunctions.TransmissionEnd += end;
            // TimeExtension makes this DisplayAction call take at least 300 ms. The finally block
            // resets it and unhooks the events, so later tests on the shared service run at normal
            // speed.
            service.ApiFunctions.TimeExtension = 300;
            try
            {
                var watch = Stopwatch.StartNew();
                Assert.True(service.DoDisplayAction(DisplayAction_t.SendContinue_e));
                Assert.True(watch.ElapsedMilliseconds >= 300);
                Assert.True(service.GetSensorValues(out _));
            }
            finally
            {
                service.ApiFunctions.TransmissionStart -= start;
                service.ApiFunctions.TransmissionEnd -= end;
                service.ApiFunctions.TimeExtension = 0;
            }
            // Each transfer raises start before end, named by its command, and the two transfers
            // do not overlap.
            Assert.Equal(new[] { "start DisplayAction_e", "end DisplayAction_e", "start GetSensorValues_e", "end GetSensorValues_e" }, events);
        }

        [Fact]
        public void Job30_SerialTraceAndLogging()
        {
            var console = new StringWriter();
            var output = Console.Out;
            Console.SetOut(console);
            // ShowConsole traces each frame to Console.Out; redirecting the output captures the
            // trace, and restoring it afterwards keeps later output intact.
            service.ShowConsole = true;
            try
            {
                Assert.True(service.GetVersion(out _));
            }
            finally
            {
                service.ShowConsole = false;
                Console.SetOut(output);
            }
            // Our request from 64 to 65, then the machine's ACK and answer from 65 to 64.
            Assert.StartsWith("Sysalio >> 02,41,40,", console.ToString());
            Assert.Contains("Sysalio << 02,40,41,", console.ToString());
            // Each request and its decoded answer are also logged at Information level.
            Assert.True(machine.Log.Contains("Information: API: GetVersion"));
            Assert.True(machine.Log.Contains("Information: API: GetVersionResponse -> 1.1.9"));
        }

        [Fact]
        public void Job31_ImageKeys()
        {
            // ImageKey pads the index to two digits, and ImageFullKey puts the section name in
            // front.
            Assert.Equal("Image00", ValbeNiaService.ImageKey(0));
            Assert.Equal("Image09", ValbeNiaService.ImageKey(9));
            Assert.Equal("Sysalio:Image03", ValbeNiaService.ImageFullKey(3));
        }
    }
}
