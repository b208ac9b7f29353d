using System.Runtime.CompilerServices;
using System;
using ValbeNia.Comm;
using Common.Utils;
using ValbeNia.DataObject;
using ValbeNia.Defines;

using static ValbeNia.Comm.SerialComm;


namespace ValbeNia.Services
{
    /// <summary>
    /// Facade over the serial service: each public method maps one machine operation to a command,
    /// a 16-bit parameter and an optional payload, and returns whether the transfer succeeded.
    /// </summary>
    public class ApiFunctions
    {
        /// <summary>
        /// Logging, etc.
        /// </summary>
        protected IExchange exchangeService;

        /// <summary>
        /// Used for serieal interface communication
        /// </summary>
        private ISerialService serialService;

        /// <summary>
        /// To repeate failed old commands - historical reason - can be set to 0 all time
        /// </summary>
        private const int NUM_RETRIES = 1;


        /// <summary>
        /// Als Zeitzuschlag nach einem Send wird der Wert in ms extra gewartet.
        /// Notwendig beim Reinigen e2 Maschinen
        /// </summary>
        public int TimeExtension { get; set; }
    
        /// <summary> Initializes a new instance of the <see cref="ApiFunctions"/> class. 
        /// Multi-Client possible, if exchangeService is null ('offline' use)
        /// </summary>
        /// <param name="serialService">Serial communication service.</param>
        /// <param name="exchangeService">Exchange service, Optional</param>
        public ApiFunctions(ISerialService serialService, IExchange exchangeService = null)
        {
            // Both services may be null; every send checks the serial service and every log call
            // uses the null-conditional operator.
            this.exchangeService = exchangeService;
            this.serialService = serialService;

            if (exchangeService != null)
            {
                // Only with an exchange service is the port disconnected when the host application
                // exits.
                exchangeService.ApplicationExit += Application_ApplicationExit;
            }
            TimeExtension = 0;
        }

        /// <summary>
        /// Raised around each transfer so a host can, for example, show a busy state; it fires only
        /// when the port is connected.
        /// </summary>
        public delegate void TransmissionDelegate(Command_t cmd);
        public event TransmissionDelegate TransmissionStart;
        public event TransmissionDelegate TransmissionEnd;

        /// <summary>
        /// Generic send without response
        /// </summary>
        /// <returns></returns>
        /// <param name="cmd">Comand.</param>
        /// <param name="cmdParam">Command parameter.</param>
        /// <param name="data">Data.</param>
        /// <param name="memberName">CallerMemberName used for logging purposes, don't use it</param>
        public bool Send(Command_t cmd, ushort cmdParam = 0, byte[] data = null, [CallerMemberName] string memberName = "")
        {
            bool rc = false;
            int tries = 0;

            if (serialService != null && serialService.IsConnected)
            {
                TransmissionStart?.Invoke(cmd);
                
                // With NUM_RETRIES = 1 the loop tries at most twice: tries is 0 and then 1 when
                // checked, and the loop stops once a send succeeds.
                while (!rc && (tries++) <= NUM_RETRIES)
                {
                    rc = serialService.Send(cmd, cmdParam, data);
                }
                // The extra wait runs only after a successful send and blocks the calling thread
                // for TimeExtension milliseconds.
                if (rc && TimeExtension>0 )
                {
                    System.Threading.Thread.Sleep(TimeExtension);
                }

                // TransmissionEnd fires even when every try failed, so Start and End always come
                // in pairs.
                TransmissionEnd?.Invoke(cmd);

            }
            else
            {
                exchangeService?.Error($"SerialService not CONNECTED");
            }

            return rc;
        }
        /// <summary>
        /// Generic send and receive.
        /// </summary>
        /// <returns><c>true</c>, if and get response was sent, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response object.</param>
        /// <param name="cmd">Comand.</param>
        /// <param name="parameter">Command parameter.</param>
        /// <param name="data">Data.</param>
        /// <param name="memberName">CallerMemberName used for logging purposes, don't use it</param>
        public bool SendAndGetResponse<T>(out T resp, Command_t cmd, ushort parameter = 0, byte[] data = null, [CallerMemberName] string memberName = "") where T : DataObject.BaseObject<T>
        {
            return SendAndGetResponseData(out resp, cmd, parameter, data, false, memberName);
        }

        /// <summary>
        /// Same as SendAndGetResponse, but the serial layer also counts a reply without data as
        /// success, so resp may stay null.
        /// </summary>
        public bool SendAndGetOptionalResponse<T>(out T resp, Command_t cmd, ushort parameter = 0, byte[] data = null, [CallerMemberName] string memberName = "") where T : DataObject.BaseObject<T>
        {
            return SendAndGetResponseData(out resp, cmd, parameter, data, true, memberName);
        }

        /// <summary>
        /// Gets the API version.
        /// </summary>
        /// <returns><c>true</c>, if version was got, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        public bool GetVersion(out ApiVersion resp)
        {
            bool rc = SendAndGetResponse(out resp, Command_t.GetApiVersion_e);

            // resp can be null even when rc is true if the reply held no data, hence the
            // null-conditional access.
            exchangeService?.Info($"API: GetVersionResponse -> {resp?.ToString()}");

            return rc;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns><c>true</c>, if status was received., <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        public bool GetStatus(out ApiStatus resp)
        {
            return SendAndGetResponse(out resp, Command_t.GetStatus_e);
        }

        /// <summary>
        /// Do product.
        /// </summary>
        /// <returns><c>true</c>, if product was started., <c>false</c> otherwise.</returns>
        /// <param name="side">Side.</param>
        /// <param name="product">Product.</param>
        public bool DoProduct(ProcSide_t side, ApiProductParameter product)
        {
            // Unlike most commands, the side is sent as 1 for right and 0 for every other value,
            // not as the raw enum value.
            return Send(Command_t.DoProduct_e, (ushort)(side == ProcSide_t.Right_e ? 1 : 0), product.ToArrayApi());
        }

        /// <summary>
        /// Do rinse
        /// </summary>
        /// <returns><c>true</c>, if rinse was done, <c>false</c> otherwise.</returns>
        /// <param name="side">Side.</param>
        public bool DoRinse(ProcSide_t side)
        {
            return Send(Command_t.DoRinse_e, (ushort)side);
        }

        /// <summary>
        /// Stops the current process (any kind)
        /// </summary>
        /// <returns><c>true</c>, if stop was done, <c>false</c> otherwise.</returns>
        /// <param name="stopProcess">Stop process.</param>
        public bool DoStop(StopProcess_t stopProcess)
        {
            return Send(Command_t.Stop_e, (ushort)stopProcess);
        }

        /// <summary>
        /// Starts the cleaning.
        /// </summary>
        /// <returns><c>true</c>, if cleaning was started, <c>false</c> otherwise.</returns>
        public bool StartCleaning()
        {
            return Send(Command_t.StartCleaning_e);
        }

        /// <summary>
        /// Gets the requests.
        /// </summary>
        /// <returns><c>true</c>, if the request was executed, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        public bool GetRequests(out ApiRequests resp)
        {
            return SendAndGetResponse(out resp, Command_t.GetRequests_e);
        }

        /// <summary>
        /// Do milk outlet rinse
        /// </summary>
        /// <returns><c>true</c>, if rinse was done, <c>false</c> otherwise.</returns>
        /// <param name="side">Side.</param>
        /// <param name="api">Api MilkOutletRinse is optional.</param>
        public bool DoMilkOutletRinse(ProcSide_t side, ApiMilkOutletRinse api = null)
        {
            return Send(Command_t.MilkOutletRinse_e, (ushort)side, api?.ToArrayApi());
        }

        /// <summary>
        /// Do screen / steam pipe rinse.
        /// </summary>
        /// <returns><c>true</c>, if pipe rinse was done, <c>false</c> otherwise.</returns>
        /// <param name="side">Side.</param>
        /// <param name="api">Api ScreenRinse is oprional.</param>
        public bool DoScreenRinse(ProcSide_t side, ApiScreenRinse api = null)
        {
            return Send(Command_t.ScreenRinse_e, (ushort)side, api?.ToArrayApi());
        }

        /// <summary>
        /// Gets the info messages.
        /// </summary>
        /// <returns><c>true</c>, if info messages were got, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        public bool GetInfoMessages(out ApiInfoMessages resp)
        {
            return SendAndGetResponse(out resp, Command_t.GetInfoMessages_e);
        }

        /// <summary>
        /// Does the display action.
        /// </summary>
        /// <returns><c>true</c>, if display action was done, <c>false</c> otherwise.</returns>
        /// <param name="displayAction">Display action.</param>
        public bool DoDisplayAction(DisplayAction_t displayAction)
        {
            return Send(Command_t.DisplayAction_e, (ushort)displayAction);
        }

        /// <summary>
        /// Gets the product dump.
        /// </summary>
        /// <returns><c>true</c>, if product dump was received, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response object.</param>
        public bool GetProductDump(out ApiProductDump resp)
        {
            return SendAndGetResponse(out resp, Command_t.GetProductDump_e);
        }

        /// <summary>
        /// Gets the sensor values.
        /// </summary>
        /// <returns><c>true</c>, if sensor values were received, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response object.</param>
        public bool GetSensorValues(out ApiSensorValues resp)
        {
            return SendAndGetResponse(out resp, Command_t.GetSensorValues_e);
        }

        /// <summary>
        /// Does the ETC calibration.
        /// </summary>
        /// <returns><c>true</c>, if ETC calibration was performed, <c>false</c> otherwise.</returns>
        /// <param name="side">Side.</param>
        /// <param name="beanHopper">Bean hopper name.</param>
        public bool DoEtcCalibration(ProcSide_t side, BeanHopper_t beanHopper)
        {
            // The bean hopper value is truncated to one byte as the payload.
            return Send(Command_t.DoEtcCalibration_e, (ushort)side, new byte[] { (byte)beanHopper });
        }

        /// <summary>
        /// Make a coffee by product ID.
        /// </summary>
        /// <returns><c>true</c>, if product was started, <c>false</c> otherwise.</returns>
        /// <param name="side">Side of the product (left or right)</param>
        /// <param name="productId">Product identifier of the product.</param>
        public bool DoProductOfDisplay(ProcSide_t side, int productId)
        {
            // Only the low byte of productId is sent, so IDs above 255 wrap around; 256, for
            // example, is sent as 0.
            return Send(Command_t.DoProductOfDisplay_e, (ushort)side, new byte[] { (byte)productId });
        }

        /// <summary>
        /// Make a steam flush.
        /// </summary>
        /// <returns><c>true</c>, if steam flush was initiated, <c>false</c> otherwise.</returns>
        /// <param name="side">Side to execute the steam flush.</param>
        public bool DoSteamFlush(ProcSide_t side)
        {
            // An empty array is passed on as a zero-length payload, the same as passing null.
            return Send(Command_t.DoSteamFlush_e, (ushort)side, new byte[0]);
        }

        /// <summary>
        /// Gets the product parameters.
        /// </summary>
        /// <returns><c>true</c>, if product parameters were got, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        /// <param name="side">Side of the machine.</param>
        /// <param name="productId">Product identifier, which should be read. </param>
        public bool GetProductParameters(out ApiProductParameter resp, ProcSide_t side, int productId)
        {
            // As with DoProductOfDisplay, only the low byte of productId goes on the wire.
            return SendAndGetResponse(out resp, Command_t.GetProductParameters_e, (ushort)side, new byte[] { (byte)productId });
        }

        /// <summary>
        /// Gets the machine counters.
        /// </summary>
        /// <returns><c>true</c>, if machine counter was got, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        public bool GetMachineCounters(out ApiMachineCounter resp)
        {
            return SendAndGetResponse(out resp, Command_t.GetMachineCounters_e);
        }

        #region Screensaver
        /// <summary>
        /// One-byte reply used by the screen state queries.
        /// </summary>
        protected class ApiResult : BaseObject<ApiResult>
        {
            public byte result;

            protected override void ToArrayApi(ArrayStreamWriter stream)
            {
                stream.Write(result);
            }
            protected override void FromArrayApi(ArrayStreamReader stream)
            {
                result = stream.ReadByte();
            }
        }

        /// <summary>
        /// Activates the blocked screen.
        /// </summary>
        /// <returns><c>true</c>, if blocked screen was activated, <c>false</c> otherwise.</returns>
        /// <param name="pictureName">Picture name.</param>
        public bool ShowBlockedScreen(string pictureName)
        {
            ApiBlockedScreen parameter = new ApiBlockedScreen();
            parameter.PictureName = pictureName;

            // Parameter 1 shows the blocked screen with the picture name as TLV text; parameter 0
            // hides it.
            return Send(Command_t.BlockedScreenMode_e, 1, parameter.ToArrayApi());
        }

        /// <summary>
        /// Hides the blocked screen.
        /// </summary>
        /// <returns><c>true</c>, if blocked screen was hidden, <c>false</c> otherwise.</returns>
        public bool HideBlockedScreen()
        {
            return Send(Command_t.BlockedScreenMode_e, 0);
        }

        /// <summary>
        /// Gets the state of the blocked screen.
        /// </summary>
        /// <returns><c>true</c>, if blocked screen state was got, <c>false</c> otherwise.</returns>
        /// <param name="state">State.</param>
        public bool GetBlockedScreenState(out ScreensaverState_t state)
        {
            // Stays Undef_e when the request fails or the reply holds no data.
            state = ScreensaverState_t.Undef_e;

            bool rc = SendAndGetResponse(out ApiResult apiStateResponse, Command_t.GetBlockedScreenState_e);
            if (rc && apiStateResponse != null)
            {
                // The raw byte is cast without a range check, so values outside the enum pass
                // through unchanged.
                state = (ScreensaverState_t)apiStateResponse.result;
            }

            return rc;
        }
        #endregion

        #region Custom Screen
        public bool ShowCustomScreen(ProcSide_t side, ApiCustomScreen apiCustomScreen)
        {
            // Parameter codes: 1 or 3 show the screen on the left or right side, 5 or 6 show it
            // full screen, and 2 or 4 hide it. Every side other than Left_e counts as right.
            return Send(Command_t.CustomScreen_e, (ushort)(side == ProcSide_t.Left_e ? 1 : 3), apiCustomScreen.ToArrayApi());
        }
        public bool ShowCustomFullScreen(ProcSide_t side, ApiCustomScreen apiCustomScreen)
        {
            return Send(Command_t.CustomScreen_e, (ushort)(side == ProcSide_t.Left_e ? 5 : 6), apiCustomScreen.ToArrayApi());
        }
        public bool HideCustomScreen(ProcSide_t side)
        {
            return Send(Command_t.CustomScreen_e, (ushort)(side == ProcSide_t.Left_e ? 2 : 4));
        }

        public bool GetCustomScreenState(out int state)
        {
            state = 0;

            bool rc = SendAndGetResponse(out ApiResult apiStateResponse, Command_t.CustomScreenState_e);
            if (rc && apiStateResponse != null)
            {
                // Stays 0 when the request fails or the reply holds no data.
                state = apiStateResponse.result;
            }
            return rc;
        }
        #endregion

        #region Selector Product
        /// <summary>
        /// Does the selector product.
        /// </summary>
        /// <returns><c>true</c>, if selector product was done, <c>false</c> otherwise.</returns>
        /// <param name="side">Side.</param>
        public bool DoSelectorProduct(ProcSide_t side)
        {
            // Every side other than Left_e is sent as 1.
            return Send(Command_t.DoSelectorProduct_e, (ushort)(side != ProcSide_t.Left_e ? 1 : 0));
        }
        /// <summary>
        /// Does the selector product.
        /// </summary>
        /// <returns><c>true</c>, if selector product was done, <c>false</c> otherwise.</returns>
        /// <param name="side">Side.</param>
        public bool DoSelectorProduct(ProcSide_t side, ApiDoSelectorProduct apiDoSelectorProduct)
        {
            return Send(Command_t.DoSelectorProduct_e, (ushort)(side != ProcSide_t.Left_e ? 1 : 0), apiDoSelectorProduct.ToArrayApi());
        }

        /// <summary>
        /// Gets the selector product.
        /// </summary>
        /// <returns><c>true</c>, if selector product was received, <c>false</c> otherwise.</returns>
        /// <param name="selectorProduct">Selector product.</param>
        /// <param name="side">Side.</param>
        public bool GetSelectorProduct(out ApiSelectorProduct selectorProduct, ProcSide_t side)
        {
            bool rc = SendAndGetResponse(out selectorProduct, Command_t.GetSelectorProduct_e, (ushort)(side != ProcSide_t.Left_e ? 1 : 0));
            if (rc == false)
            {
                selectorProduct = null;
            }

            return rc;
        }

        #endregion

        #region SerialNumber
        /// <summary>
        /// Gets the serial numbers.
        /// </summary>
        /// <returns><c>true</c>, if serial numbers were got, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        public bool GetSerialNumbers(out ApiSerialNumber resp)
        {
            return SendAndGetResponse(out resp, Command_t.GetSerialNumbers_e);
        }
        #endregion

        #region DateTime
        public bool SetDateTime(ApiDateTime dateTime, out ApiDateTime resp)
        {
            return SendAndGetResponse(out resp, Command_t.DateTime_e, (ushort)ApiDateTime.DateTimeSubCmd.Set_e, dateTime.ToArrayApi());
        }

        public bool GetDateTime(out ApiDateTime resp)
        {
            return SendAndGetResponse(out resp, Command_t.DateTime_e, (ushort)ApiDateTime.DateTimeSubCmd.Get_e);
        }
        #endregion

        #region RinseDump
        /// <summary>
        /// Gets the rinse dump.
        /// </summary>
        /// <returns><c>true</c>, if rinse dump was gotten, <c>false</c> otherwise.</returns>
        /// <param name="resp">Response.</param>
        public bool GetRinseDump(out ApiRinseDump resp)
        {
            // A rinse dump reply may come without data, so resp can be null on success.
            return SendAndGetOptionalResponse(out resp, Command_t.GetRinseDump_e);
        }
        #endregion

        #region Private
        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            serialService?.Disconnect();
        }

        /// <summary>
        /// Shared send and receive path with the same retry rule as Send: at most NUM_RETRIES + 1
        /// tries. resp stays default unless the reply carries data.
        /// </summary>
        private bool SendAndGetResponseData<T>(out T resp, Command_t cmd, ushort parameter = 0, byte[] data = null, bool optional = false, [CallerMemberName] string memberName = "") where T : DataObject.BaseObject<T>
        {
            bool rc = false;
            int tries = 0;

            resp = default;

            if (serialService != null && serialService.IsConnected)
            {
                exchangeService?.Info($"API: {memberName}");
                TransmissionStart?.Invoke(cmd);

                Packet_t packet;
                do
                {
                    rc = serialService.SendAndGetResponse(cmd, parameter, data, out packet, optional);
                    if (rc)
                    {
                        break;
                    }
                } while (tries++ < NUM_RETRIES);

                // A successful optional reply may have no data, so nothing is decoded and resp
                // stays default.
                if (rc && packet.data != null)
                {
                    resp = BaseObject<T>.CreateFromArrayApi(packet.data);
                }

                TransmissionEnd?.Invoke(cmd);

            }
            else
            {
                exchangeService?.Error($"SerialService not CONNECTED");
            }

            return rc;
        }
        #endregion
    }
}
