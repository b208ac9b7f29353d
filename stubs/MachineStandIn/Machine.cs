// Stand-in for the coffee machine: it speaks the protocol through the project's own SerialComm at
// the machine's address, prints one line for each command it receives and answers each request
// with a payload encoded by the project's data objects. Its state is plain, kept only where one
// call sets what a later call reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utils;
using Leader.Services;
using ValbeNia.Comm;
using ValbeNia.DataObject;
using ValbeNia.Defines;
using ValbeNia.Services;
using static ValbeNia.Comm.SerialComm;

namespace MachineStandIn
{
    public class Machine : IDisposable
    {
        /// <summary>
        /// SerialService sends from 64 to 65.
        /// </summary>
        public const byte Address = 65;

        private readonly ISerialPort port;
        private readonly Action<string> print;
        private readonly object sync = new object();
        private SerialComm comm;

        private readonly ApiStatus status = new ApiStatus();
        private readonly ApiMachineCounter counters = new ApiMachineCounter();
        private ApiProductDump lastProduct;
        private ApiRinseDump lastRinse;
        private ScreensaverState_t blockedScreen = ScreensaverState_t.Idle_e;
        private bool customScreen;
        private readonly ApiSelectorProduct[] selectorProducts = new ApiSelectorProduct[2];
        private ApiDateTime dateTime = Now();
        private bool dateTimeSet;
        private ApiOrder order = new ApiOrder();

        private readonly Dictionary<int, ApiProductParameter> products = new Dictionary<int, ApiProductParameter>
        {
            [1] = new ApiProductParameter { ProductType = ProductType_t.Espresso_e, ProductProcess = ProductProcess_t.ProProcCoffee_e, WaterQnty = 40, CakeThickness = 5.5, PrebrewTime = 1.5 },
            [2] = new ApiProductParameter { ProductType = ProductType_t.Coffee_e, ProductProcess = ProductProcess_t.ProProcCoffee_e, WaterQnty = 120, BeanHopper = BeanHopper_t.Rear_e, CakeThickness = 6 },
            [3] = new ApiProductParameter { ProductType = ProductType_t.Cappuccino_e, ProductProcess = ProductProcess_t.ProProcCoffee_e, WaterQnty = 40, MilkQnty = 100, MilkPercent = 60 },
            [4] = new ApiProductParameter { ProductType = ProductType_t.HotWater_e, ProductProcess = ProductProcess_t.ProProcWater_e, WaterQnty = 200 },
        };

        public Machine(ISerialPort port, Action<string> print)
        {
            this.port = port;
            this.print = print;
            Stop(StopProcess_t.StopAll_e);
        }

        public void Start(string portName)
        {
            comm = new SerialComm(Address, port.Init(portName, 115200));
            comm.RegisterPacketReceivedHandler(OnPacket);
            comm.Start();
        }

        public void Dispose() => comm?.Dispose();

        private void OnPacket(Packet_t p)
        {
            var cmd = (Command_t)p.message.command;
            ushort param = p.message.parameter;
            var side = (ProcSide_t)param;
            string line = "";
            byte[] reply = null;
            lock (sync)
            {
                switch (cmd)
                {
                    case Command_t.GetApiVersion_e:
                        reply = new ApiVersion(1, 1, 9).ToArrayApi();
                        break;
                    case Command_t.GetStatus_e:
                        reply = status.ToArrayApi();
                        break;
                    case Command_t.DoProduct_e:
                        var product = ApiProductParameter.CreateFromArrayApi(p.data);
                        line = $" side={side} product={product.ProductType} process={product.ProductProcess} water={product.WaterQnty}";
                        StartProduct(side, product, (byte)ApiProductKeyId(side, product.ProductProcess));
                        break;
                    case Command_t.DoProductOfDisplay_e:
                        line = $" side={side} productId={p.data[0]}";
                        StartProduct(side, products.GetValueOrDefault(p.data[0]) ?? new ApiProductParameter(), p.data[0]);
                        break;
                    case Command_t.GetProductParameters_e:
                        line = $" side={side} productId={p.data[0]}";
                        reply = products.GetValueOrDefault(p.data[0])?.ToArrayApi();
                        break;
                    case Command_t.DoRinse_e:
                        line = $" side={side}";
                        SetModule(Module(side, ProductProcess_t.ProProcCoffee_e), true, ProductProcess_t.ProProcUndef_e, 0);
                        if (side == ProcSide_t.Right_e)
                            counters.counterRinseOrCleanCyclesRight++;
                        else
                            counters.counterRinseOrCleanCyclesLeft++;
                        lastRinse = new ApiRinseDump { Date = dateTime.Date(), Time = dateTime.Time(), rinseType = side == ProcSide_t.Right_e ? RinseType_t.WarmRight_e : RinseType_t.WarmLeft_e };
                        break;
                    case Command_t.GetRinseDump_e:
                        reply = lastRinse?.ToArrayApi();
                        break;
                    case Command_t.StartCleaning_e:
                        counters.counterCleaning++;
                        SetModule(0, true, ProductProcess_t.ProProcUndef_e, 0);
                        SetModule(1, true, ProductProcess_t.ProProcUndef_e, 0);
                        break;
                    case Command_t.Stop_e:
                        line = $" process={(StopProcess_t)param}";
                        Stop((StopProcess_t)param);
                        break;
                    case Command_t.GetMachineCounters_e:
                        reply = counters.ToArrayApi();
                        break;
                    case Command_t.GetProductDump_e:
                        reply = lastProduct?.ToArrayApi();
                        break;
                    case Command_t.GetRequests_e:
                        reply = new ApiRequests { Requests = dateTimeSet ? new CpuRequest_t[0] : new[] { CpuRequest_t.ReqDateTime_e } }.ToArrayApi();
                        break;
                    case Command_t.GetInfoMessages_e:
                        reply = new ApiInfoMessages { Warnings = new[] { Warning_t.WarnCoffeeChangeWaterFilter_e } }.ToArrayApi();
                        break;
                    case Command_t.GetSensorValues_e:
                        reply = new ApiSensorValues { TempBoilerLeft = 92, TempBoilerRight = 93, SteamPressure = 12 }.ToArrayApi();
                        break;
                    case Command_t.GetSerialNumbers_e:
                        reply = new ApiSerialNumber { Machine = "M-0001", Cpu = "CPU-0001", PanelLeft = "PL-0001", PanelRight = "PR-0001" }.ToArrayApi();
                        break;
                    case Command_t.ScreenRinse_e:
                        var screenRinse = ApiScreenRinse.CreateFromArrayApi(p.data);
                        line = $" side={side}" + (screenRinse == null ? " default" : $" cycles={screenRinse.Cycles} repetitions={screenRinse.Repetitions}");
                        break;
                    case Command_t.MilkOutletRinse_e:
                        var milkOutletRinse = ApiMilkOutletRinse.CreateFromArrayApi(p.data);
                        line = $" side={side}" + (milkOutletRinse == null ? " default" : $" mode={milkOutletRinse.RinseMode} backRinseTime={milkOutletRinse.BackRinseTime}");
                        break;
                    case Command_t.DisplayAction_e:
                        line = $" action={(DisplayAction_t)param}";
                        break;
                    case Command_t.DoEtcCalibration_e:
                        line = $" side={side} beanHopper={(BeanHopper_t)p.data[0]}";
                        break;
                    case Command_t.DoSteamFlush_e:
                        line = $" side={side}";
                        break;
                    case Command_t.BlockedScreenMode_e:
                        blockedScreen = param == 1 ? ScreensaverState_t.Running_e : ScreensaverState_t.Idle_e;
                        line = param == 1 ? $" show picture={ApiBlockedScreen.CreateFromArrayApi(p.data).PictureName}" : " hide";
                        break;
                    case Command_t.GetBlockedScreenState_e:
                        reply = new[] { (byte)blockedScreen };
                        break;
                    case Command_t.CustomScreen_e:
                        customScreen = param != 2 && param != 4;
                        line = $" {(customScreen ? "show" : "hide")} mode={param}" + (customScreen && p.data != null ? Describe(ApiCustomScreen.CreateFromArrayApi(p.data)) : "");
                        break;
                    case Command_t.CustomScreenState_e:
                        reply = new ValbeNiaService.CustomScreenState { result1 = (byte)(customScreen ? 1 : 0) }.ToArrayApi();
                        break;
                    case Command_t.DoSelectorProduct_e:
                        var selector = p.data == null ? new ApiDoSelectorProduct() : ApiDoSelectorProduct.CreateFromArrayApi(p.data);
                        line = $" side={side} prodId={selector.ProdId} beanHopper={selector.BeanHopper}";
                        selectorProducts[param] = new ApiSelectorProduct { Side = side, ProdId = selector.ProdId, CakeThickness = (int)selector.CakeThickness, MilkTemperature = (int)selector.MilkTemperature };
                        break;
                    case Command_t.GetSelectorProduct_e:
                        line = $" side={side}";
                        reply = selectorProducts[param]?.ToArrayApi();
                        break;
                    case Command_t.DateTime_e:
                        if (param == (ushort)ApiDateTime.DateTimeSubCmd.Set_e)
                        {
                            dateTime = ApiDateTime.CreateFromArrayApi(p.data);
                            dateTimeSet = true;
                        }
                        line = $" {(ApiDateTime.DateTimeSubCmd)param} {dateTime}";
                        reply = dateTime.ToArrayApi();
                        break;
                    case Command_t.SendOrder_e:
                        order = ApiOrder.CreateFromArrayApi(p.data);
                        line = string.Concat(order.orderList.Select(e => $" {e.OrderId}='{e.Data}' key={e.ProductKeyId}"));
                        break;
                    case Command_t.GetOrder_e:
                        reply = order.ToArrayApi();
                        break;
                    case Command_t.MonitorText_e:
                        var text = ApiMonitorText.CreateFromArrayApi(p.data);
                        line = $" left='{text.LeftMonitorText}' right='{text.RightMonitorText}'";
                        break;
                    default:
                        line = $" parameter={param} bytes={p.data?.Length ?? 0}";
                        break;
                }
            }
            print(cmd.ToString().Replace("_e", "") + line);
            if (p.request)
                comm.EnqueuePacket(p.source, p.message, reply ?? new byte[0], (ushort)(reply?.Length ?? 0), p.sequenceNumber);
        }

        private void StartProduct(ProcSide_t side, ApiProductParameter product, byte keyId)
        {
            SetModule(Module(side, product.ProductProcess), true, product.ProductProcess, keyId);
            if (side == ProcSide_t.Right_e)
                counters.counterBrewCyclesRight++;
            else
                counters.counterBrewCyclesLeft++;
            counters.totalWaterProducts += product.WaterQnty;
            counters.totalWaterQuantity += product.WaterQnty;
            lastProduct = new ApiProductDump
            {
                Date = dateTime.Date(),
                Time = dateTime.Time(),
                Side = side,
                OutSide = side,
                ProdType = product.ProductType,
                ProductProcess = product.ProductProcess,
                ProductKeyId = keyId,
                BeanHopp = product.BeanHopper,
                WaterQnty = (short)product.WaterQnty,
            };
        }

        private void Stop(StopProcess_t process)
        {
            int[] modules = process switch
            {
                StopProcess_t.CoffeeLeft_e or StopProcess_t.MilkLeft_e => new[] { 0 },
                StopProcess_t.CoffeeRight_e or StopProcess_t.MilkRight_e => new[] { 1 },
                StopProcess_t.SteamLeft_e => new[] { 2 },
                StopProcess_t.SteamRight_e => new[] { 3 },
                StopProcess_t.HotWater_e => new[] { 4 },
                _ => new[] { 0, 1, 2, 3, 4 },
            };
            foreach (int module in modules)
                SetModule(module, false, ProductProcess_t.ProProcUndef_e, 0);
        }

        /// <summary>
        /// The status module that runs a process on a side: 0 to 4 for coffee left and right, steam
        /// left and right, and water.
        /// </summary>
        private static int Module(ProcSide_t side, ProductProcess_t process)
        {
            return process == ProductProcess_t.ProProcWater_e ? 4 : (process == ProductProcess_t.ProProcSteam_e ? 2 : 0) + (side == ProcSide_t.Right_e ? 1 : 0);
        }

        private void SetModule(int module, bool busy, ProductProcess_t process, byte keyId)
        {
            var action = busy ? ModuleAction_t.ActionStarted_e : ModuleAction_t.ActionIdle_e;
            switch (module)
            {
                case 0: status.CoffeeMilkL = new ApiStatus.CoffeeMilkModule_t { status = ModuleStatus_t.Ready_e, action = action, process = process, productKeyId = keyId }; break;
                case 1: status.CoffeeMilkR = new ApiStatus.CoffeeMilkModule_t { status = ModuleStatus_t.Ready_e, action = action, process = process, productKeyId = keyId }; break;
                case 2: status.SteamL = new ApiStatus.SteamModule_t { status = ModuleStatus_t.Ready_e, action = action, process = process, productKeyId = keyId }; break;
                case 3: status.SteamR = new ApiStatus.SteamModule_t { status = ModuleStatus_t.Ready_e, action = action, process = process, productKeyId = keyId }; break;
                default: status.Water = new ApiStatus.WaterModule_t { status = ModuleStatus_t.Ready_e, action = action, process = process, productKeyIdLeft = keyId }; break;
            }
        }

        private static SpecialProductKeyID_t ApiProductKeyId(ProcSide_t side, ProductProcess_t process)
        {
            bool right = side == ProcSide_t.Right_e;
            return process switch
            {
                ProductProcess_t.ProProcWater_e => SpecialProductKeyID_t.ApiProductHotWater_e,
                ProductProcess_t.ProProcSteam_e => right ? SpecialProductKeyID_t.ApiProductSteamRight_e : SpecialProductKeyID_t.ApiProductSteamLeft_e,
                _ => right ? SpecialProductKeyID_t.ApiProductCoffeeRight_e : SpecialProductKeyID_t.ApiProductCoffeeLeft_e,
            };
        }

        private static string Describe(ApiCustomScreen screen)
        {
            return string.Concat(screen.elementList.Select(e => e switch
            {
                TlvLabel label => $" label='{label.text}'",
                TlvQrCode qrCode => $" qr='{qrCode.content}'",
                TlvButton button => $" button={button.buttonId} '{button.label?.text}'",
                TlvText background => $" background='{background.value}'",
                _ => "",
            }));
        }

        private static ApiDateTime Now()
        {
            var now = DateTime.Now;
            return new ApiDateTime { Year = (short)now.Year, Month = (byte)now.Month, Day = (byte)now.Day, Hour = (byte)now.Hour, Minute = (byte)now.Minute, Second = (byte)now.Second };
        }
    }

    internal static class DateTimeExtensions
    {
        public static Date_t Date(this ApiDateTime value) => new Date_t { day = value.Day, month = value.Month, year = (byte)(value.Year - 2000) };
        public static Time_t Time(this ApiDateTime value) => new Time_t { hour = value.Hour, minute = value.Minute, second = value.Second };
    }
}
