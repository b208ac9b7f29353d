using ValbeNia;
using ValbeNia.Comm;
using ValbeNia.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using ValbeNia.Defines;

namespace ValbeNia.Comm
{
    /// <summary>
    /// Factory-klasse voor SerialComm, met ondersteuning voor interception (for unit-testing).
    /// </summary>
    internal class SerialCommFactory
    {
        internal virtual ISerialComm Create(byte address, ISerialPort serialPort)
        {
            return new SerialComm(address, serialPort);
        }
    }
}

namespace Leader.Services
{
    using ValbeNia.DataObject;
    using ValbeNia.Services;
    using System.IO.Ports;
    using System.Runtime.CompilerServices;
    using System.Threading;
    
    using Common.Utils;
    
    /// <summary>
    /// Facade over ApiFunctions that also acts as the serial port, the exchange and the logger
    /// handed to SerialService, so one object owns the port and its configuration.
    /// </summary>
    public class ValbeNiaService : ISerialPort, IExchange, ILogger
    {
        /// <summary>
        /// De configuratie-instellingen.
        /// </summary>
        protected IConfiguration _config;
        /// <summary>
        /// Log-engine.
        /// </summary>
        private Microsoft.Extensions.Logging.ILogger _logger;
        /// <summary>
        /// Seriele poort.
        /// </summary>
        private SerialPort _port; // Voor connectie met machine.
        /// <summary>
        /// Naam van configuratie-sectie behorend bij dit onderdeel.
        /// </summary>
        public const string ConfigSectionName = "Sysalio";

        /// <summary>
        /// Haalt de laadstatus van de custom-screen afbeeldingen op.
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetCustomScreenState2(out CustomScreenState resp)
        {
            // Same OP_Start/OP_Stop bracket as the other public calls; it sends
            // CustomScreenState_e with no payload and decodes four result bytes.
            try
            {
                OP_Start();
                return ApiFunctions.SendAndGetResponse<CustomScreenState>(out resp, Command_t.CustomScreenState_e, 0, null, nameof(GetCustomScreenState2));
            }
            finally
            {
                OP_Stop();
            }
        }

        public bool ShowConsole { get; set; }
        #region ISerialPort

        /// <inheritdoc cref="ISerialPort.DataReceived"/>
        event Action ISerialPort.DataReceived { add { _DataReceived += value; } remove { _DataReceived -= value; } }

        /// <summary>
        /// Serieele data ontvangen.
        /// </summary>
        private event Action _DataReceived;

        /// <inheritdoc cref="ISerialPort.IsOpen"/>
        bool ISerialPort.IsOpen => _port?.IsOpen == true;

        /// <inheritdoc cref="ISerialPort.BaudRate"/>
        int ISerialPort.BaudRate { get => _port.BaudRate; set => _port.BaudRate = value; }

        /// <inheritdoc cref="ISerialPort.PortName"/>
        string ISerialPort.PortName { get => _port.PortName; set => _port.PortName = value; }

        /// <inheritdoc cref="ISerialPort.ReadBufferSize"/>
        int ISerialPort.ReadBufferSize { get => _port.ReadBufferSize; set => _port.ReadBufferSize = value; }

        /// <inheritdoc cref="ISerialPort.WriteBufferSize"/>
        int ISerialPort.WriteBufferSize { get => _port.WriteBufferSize; set => _port.WriteBufferSize = value; }

        /// <inheritdoc cref="ISerialPort.GetPortNames"/>
        string[] ISerialPort.GetPortNames()
        {
            // Only the one port whose number matches the configured ComPort is exposed, so the
            // auto-connect logic never tries any other port.
            string[] array = SerialPort.GetPortNames();
            for (int i = 0; i < array.Length; i++)
            {
                // Assumes the COMn naming scheme; names without the COM prefix are skipped.
                if (array[i].StartsWith("COM") && array[i].Substring(3).ToInt32() == ComPort)
                    return new string[] { array[i] };
            }
            // An empty array when the configured port is not present.
            return new string[0];
        }

        /// <inheritdoc cref="ISerialPort.Init(string, int)"/>
        ISerialPort ISerialPort.Init(string portName, int baudRate)
        {
            // Closes the previous port before replacing it, so re-initialising does not leave the
            // old handle open.
            if (_port != null)
                _port.Close();

            _port = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
            // Clears all subscribers, so listeners have to resubscribe after every Init.
            _DataReceived = null;
            return this;
        }

        /// <inheritdoc cref="ISerialPort.Open"/>
        void ISerialPort.Open()
        {
            _port.Open();
            // A new handler is attached on every Open call. Handlers attached by earlier opens of
            // the same port stay attached, so they can fire again.
            _port.DataReceived += (object sender, SerialDataReceivedEventArgs e) =>
            {
                _DataReceived?.Invoke();
            };
        }

        /// <inheritdoc cref="ISerialPort.Read(byte[], int, int)"/>
        int ISerialPort.Read(byte[] buffer, int offset, int count)
        {
            // n can be smaller than count, so callers have to loop for a full frame; only the n
            // bytes actually read are logged.
            int n = _port.Read(buffer, offset, count);
            if (ShowConsole)
            {
                // A console failure must never break the serial I/O, so any exception from logging
                // is swallowed.
                try
                {
                    Console.WriteLine("Sysalio << " + buffer.ToHexString(offset, n, ",", "X2"));
                }
                catch
                {
                }
            }
            return n;
        }

        /// <inheritdoc cref="ISerialPort.Write(byte[], int, int)"/>
        void ISerialPort.Write(byte[] buffer, int offset, int count)
        {
            if (ShowConsole)
            {
                try
                {
                    Console.WriteLine("Sysalio >> " + buffer.ToHexString(offset, count, ",", "X2"));
                }
                catch
                {
                }
            }
            _port.Write(buffer, offset, count);
        }

        /// <inheritdoc cref="ISerialPort.Close"/>
        void ISerialPort.Close()
        {
            _port.Close();
        }
        #endregion

        #region ILogger

        /// <inheritdoc cref="ILogger.Trace(string, int, string)"/>
        void ILogger.Trace(string msg, int lineNumber, string file) => _logger.LogTrace(msg);
        /// <inheritdoc cref="ILogger.Debug(string, int, string)"/>
        void ILogger.Debug(string msg, int lineNumber, string file) => _logger.LogDebug(msg);
        /// <inheritdoc cref="ILogger.Info(string, int, string)"/>
        void ILogger.Info(string msg, int lineNumber, string file) => _logger.LogInformation(msg);
        /// <inheritdoc cref="ILogger.Warning(string, int, string)"/>
        void ILogger.Warning(string msg, int lineNumber, string file) => _logger.LogWarning(msg);
        /// <inheritdoc cref="ILogger.Error(string, int, string)"/>
        void ILogger.Error(string msg, int lineNumber, string file) => _logger.LogError(msg);
        /// <inheritdoc cref="ILogger.Exception(Exception, int, string)"/>
        void ILogger.Exception(Exception ex, int lineNumber, string file) => _logger.LogError(ex, ex.Message);

        #endregion

        #region IExchange

        /// <inheritdoc cref="IExchange.ApplicationExit"/>
        event EventHandler IExchange.ApplicationExit { add { } remove { } }
        #endregion
        /// <summary>
        /// Service die de seriele poort beheert.
        /// </summary>
        public SerialService SerialService { get; }
        /// <summary>
        /// De service voor alle API-functies.
        /// </summary>
        public ApiFunctions ApiFunctions { get; }
        /// <summary>
        /// COM-port instelling.
        /// </summary>
        [AppSetting(SectionName = ConfigSectionName, Key = "ComPort")]
        public virtual int ComPort { get => _config.GetValue<int>(nameof(ComPort)); set => _config.SetValue(value, nameof(ComPort)); }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="service">Het service-object die verwijzingen naar services bevat.</param>
        public ValbeNiaService(IServiceProvider service) : this(service, null, null) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="service">Het service-object die verwijzingen naar services bevat.</param>
        /// <param name="config">Optioneel het configuratie-object dat deze class gaat gebruiken voor self-configuration. Default is DI.</param>
        /// <param name="logger">Optioneel het logger-object dat deze class gaat gebruiken voor logging. Default is DI.</param>
        protected ValbeNiaService(IServiceProvider service, IConfiguration config, Microsoft.Extensions.Logging.ILogger logger = null)
        {
            // An explicitly passed config or logger takes precedence; otherwise the value is
            // resolved from DI, and it can be null if it is not registered.
            _config = config ?? service.GetService<IConfiguration<ValbeNiaService>>();
            _logger = logger ?? service.GetService<Microsoft.Extensions.Logging.ILogger<ValbeNiaService>>();
            // SerialService gets this object as both port and logger, so it has to be built before
            // ApiFunctions, which depends on it.
            SerialService = new SerialService(this, this);
            ApiFunctions = new ApiFunctions(SerialService, this);
            Task.Run(AutoConnect);
        }
        /// <summary>
        /// Zorgt ervoor dat een verbinding met het apparaat gemaakt wordt.
        /// </summary>
        private async Task AutoConnect()
        {
            // Background keep-alive loop; it never returns, so it must be started as a
            // fire-and-forget task and lives as long as the process.
            while (true)
            {
                // Waits while any public call holds op_busy, so the ping and the disconnect below
                // never run in the middle of a user request.
                while (Interlocked.Read(ref op_busy) > 0) // Operation is bezig.
                    await Task.Delay(10);
                if (SerialService.IsConnected)
                {
                    long op_last_time = Interlocked.Read(ref op_last);
                    // Zero means no operation has finished since the last disconnect, so nothing
                    // is pinged and nothing is torn down.
                    if (op_last_time > 0)
                    {
                        // Age of the last finished operation, taken from wall-clock ticks; a
                        // system clock change can stretch or shrink this gap.
                        TimeSpan diff = TimeSpan.FromTicks(DateTime.Now.Ticks - op_last_time);
                        // After 5 seconds of idle time the status request keeps the link active
                        // between user calls.
                        if (diff.TotalSeconds > 5)  // De seriele poort wordt elke paar seconden geopend en gesloten..
                        {
                            ApiFunctions.GetStatus(out _); // Ping the status.
                        }
                        // An idle link older than 60 seconds is dropped, and op_last is reset first
                        // so the next pass takes the reconnect branch instead of disconnecting
                        // again.
                        if (diff.TotalSeconds > 60)
                        {
                            Interlocked.Exchange(ref op_last, 0);
                            SerialService.Disconnect();
                        }
                    }
                    // Short 10 ms delay keeps the loop responsive to op_busy and the idle
                    // thresholds.
                    await Task.Delay(10);
                }
                else
                {
                    // Not connected: retry every 20 ms.
                    SerialService.AutoConnect();
                    await Task.Delay(20);
                }
            }
        }

        /// <summary>
        /// Te bewaken wanneer laatst gebruikt.
        /// </summary>
        private long op_last;

        /// <summary>
        /// Hoeveel operaties actief.
        /// </summary>
        private long op_busy;

        /// <summary>
        /// Start een operatie.
        /// </summary>
        private void OP_Start()
        {
            // Counted before connecting, so the keep-alive loop sees the operation as busy even
            // while the connection is still being made.
            Interlocked.Increment(ref op_busy);
            // Connects on demand; there is no retry here, so a failed connect shows up as a false
            // result from the ApiFunctions call.
            if (!SerialService.IsConnected)
                SerialService.AutoConnect();
        }

        /// <summary>
        /// Stopt een operatie.
        /// </summary>
        private void OP_Stop()
        {
            // Every OP_Start must be paired with exactly one OP_Stop, which the try/finally in
            // each public method guarantees; an unpaired start would block the keep-alive loop
            // forever.
            Interlocked.Decrement(ref op_busy);
            // Marks the end time that the idle thresholds in AutoConnect are measured from.
            Interlocked.Exchange(ref op_last, DateTime.Now.Ticks);
        }

        /// <summary>
        /// GetVersion request, geeft alle versies/compilatiedatums van de SysalioAir software omschreven.
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetVersion(out ApiVersion resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetVersion(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// GetStatus request, geeft alle operatie status en actieve processen omschreven.
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetStatus(out ApiStatus resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetStatus(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// DoProduct request, start een product met de gegeven producteigenschappen.
        /// </summary>
        /// <param name="side">De kant.</param>
        /// <param name="product">Het product.</param>
        /// <returns>True bij succes.</returns>
        public bool DoProduct(ProcSide_t side, ApiProductParameter product)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoProduct(side, product);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// DoRinse request, start het spoelen op de gegeven kant.
        /// </summary>
        /// <param name="side">De kant.</param>
        /// <returns>True bij succes.</returns>
        public bool DoRinse(ProcSide_t side)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoRinse(side);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// DoStop request, stopt een lopend proces.
        /// </summary>
        /// <param name="stopProcess">Het te stoppen proces.</param>
        /// <returns>True bij succes.</returns>
        public bool DoStop(StopProcess_t stopProcess)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoStop(stopProcess);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// DoStartCleaning request, start de reiniging van de machine.
        /// </summary>
        /// <returns>True bij succes.</returns>
        public bool StartCleaning()
        {
            try
            {
                OP_Start();
                return ApiFunctions.StartCleaning();
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// GetRequests geeft alle requests terug van het SysalioAir systeem.
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetRequests(out ApiRequests resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetRequests(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Heeft functionaliteit voor het uitspoelen van de uitloop.
        /// </summary>
        /// <param name="side">Geef aan welke kant gespoeld gaat worden.</param>
        /// <param name="api">De request met daarin een mogelijkheid wat tussen de data-velden te wijzigen.</param>
        /// <returns>True bij succes.</returns>
        public bool DoMilkOutletRinse(ProcSide_t side, ApiMilkOutletRinse api = null)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoMilkOutletRinse(side, api);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// DoScreenRinse request, spoelt de zeef op de gegeven kant.
        /// </summary>
        /// <param name="side">De kant</param>
        /// <param name="api">De API met eventuele overrides voor standaardinstellingen, mag null zijn.</param>
        /// <returns>True bij succes.</returns>
        public bool DoScreenRinse(ProcSide_t side, ApiScreenRinse api = null)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoScreenRinse(side, api);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Vraagt de waarden van de diverse informatie-berichten aan waarop gemonitord kan worden op de machine.
        /// (mininum versie 1.1.7 of hoger)
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetInfoMessages(out ApiInfoMessages resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetInfoMessages(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Ondersteuning voor het vanuit de API kunnen uitvoeren van functies die normaal vanuit het display GUI uitgevoerd worden.
        /// Er wordt als er actions worden aangeroepen die niet ondersteund worden de benodigde machine error geflagd.
        /// Er is niet gekozen om het als request variabele te ondersteunen aangezien die op deze wijze ook "overschreven" zou worden.)
        /// </summary>
        /// <param name="displayAction">De uit te voeren actie.</param>
        /// <returns>True bij succes.</returns>
        public bool DoDisplayAction(DisplayAction_t displayAction)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoDisplayAction(displayAction);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Vraagt de gegevens van de laatste 50 producten aan.
        /// (mininum versie 1.1.7 of hoger)
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetProductDump(out ApiProductDump resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetProductDump(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Mogelijkheid van ophalen alle sensoren van de machine.
        /// Er word alleen data teruggeven als deze in productie staan, in simulatie wordt er niets aan de sensoren verzonden.
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetSensorValues(out ApiSensorValues resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetSensorValues(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Doet ETC kalibratie.
        /// Heeft geen message.
        /// Heeft wel een parameter "BeanHopper_t" die aangeeft welke bonenbak gekalibreerd moet worden.
        /// </summary>
        /// <param name="side">De kant.</param>
        /// <param name="beanHopper">De te kalibreren bonenbak.</param>
        /// <returns>True bij succes.</returns>
        public bool DoEtcCalibration(ProcSide_t side, BeanHopper_t beanHopper)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoEtcCalibration(side, beanHopper);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// DoProductOfDisplay request, Activeert een product op de GUI van SysalioAir.
        /// Dit binnen meenemen in het productarray is verstandig omdat anders bij een andere GUI activatie deze actvatie wordt teruggedraaid.
        /// </summary>
        /// <param name="side">De kant.</param>
        /// <param name="productId">Het id van het product.</param>
        /// <returns>True bij succes.</returns>
        public bool DoProductOfDisplay(ProcSide_t side, int productId)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoProductOfDisplay(side, productId);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Mogelijkheid van het ophalen van producteigenschappen van een product.
        /// Dit lukt pas vanaf minimale versie 1.1.7.
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <param name="side">De kant.</param>
        /// <param name="productId">Het id van het product.</param>
        /// <returns>True bij succes.</returns>
        public bool GetProductParameters(out ApiProductParameter resp, ProcSide_t side, int productId)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetProductParameters(out resp, side, productId);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Haal de tellerstanden uit de machine.
        /// </summary>
        /// <param name="resp">De data.</param>
        /// <returns>True bij succes.</returns>
        public bool GetMachineCounters(out ApiMachineCounter resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetMachineCounters(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Toon het screensaver.
        /// </summary>
        /// <param name="pictureName">De naam van de afbeelding.</param>
        /// <returns>True bij succes.</returns>
        public bool ShowBlockedScreen(string pictureName)
        {
            try
            {
                OP_Start();
                return ApiFunctions.ShowBlockedScreen(pictureName);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Verberg het screensaver.
        /// </summary>
        /// <returns>True bij succes.</returns>
        public bool HideBlockedScreen()
        {
            try
            {
                OP_Start();
                return ApiFunctions.HideBlockedScreen();
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Info of screensaver active is.
        /// </summary>
        /// <param name="state">Wordt 1 of 0.</param>
        /// <returns>True bij succes.</returns>
        public bool GetBlockedScreenState(out ScreensaverState_t state)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetBlockedScreenState(out state);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Toon een custom-screen.
        /// </summary>
        /// <param name="side">De zijde die wordt aangepast.</param>
        /// <param name="apiCustomScreen">De gegevens.</param>
        /// <returns>True bij succes.</returns>
        public bool ShowCustomFullScreen(ProcSide_t side, ApiCustomScreen apiCustomScreen)
        {
            try
            {
                OP_Start();
                return ApiFunctions.ShowCustomFullScreen(side, apiCustomScreen);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Toon een custom screen.
        /// </summary>
        /// <param name="side">De zijde die wordt aangepast.</param>
        /// <param name="apiCustomScreen">De gegevens voor het weer te geven scherm.</param>
        /// <returns>True bij succes.</returns>
        public bool ShowCustomScreen(ProcSide_t side, ApiCustomScreen apiCustomScreen)
        {
            try
            {
                OP_Start();
                return ApiFunctions.ShowCustomScreen(side, apiCustomScreen);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Verberg het custom-screen.
        /// </summary>
        /// <param name="side">De zijde die wordt aangepast.</param>
        /// <returns>True bij succes.</returns>
        public bool HideCustomScreen(ProcSide_t side)
        {
            try
            {
                OP_Start();
                return ApiFunctions.HideCustomScreen(side);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Geeft aan of er een custom-screen actief is of niet.
        /// </summary>
        /// <param name="state">De return value.</param>
        /// <returns>True bij succes.</returns>
        public bool GetCustomScreenState(out int state)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetCustomScreenState(out state);
            }
            finally
            {
                OP_Stop();
            }
        }
        /// <summary>
        /// Geef de mogelijkheid van het ophalen van de afbeeldingen.
        /// Als result=0 dan staat de afbeelding niet opgeslagen in de GUI of RAM.
        /// Als result=1 dan staat die in de GUI opgeslagen.
        /// Als result=2 dan staat hij nog in het RAM in de GUI die nog niet naar de GUI is weggeschreven.
        /// </summary>
        public class CustomScreenState : BaseObject<CustomScreenState>
        {
            /// <summary>
            /// Bepaalt welke laadstatus de plaatjes hebben.
            /// 
            /// Returnwaarde:
            /// De returnwaarde heeft een byte van 0 tot en met 2.
            /// Een '0' betekent dat er geen plaatje geladen word
            /// Een '1' betekent dat er een plaatje op de machine word geladen
            /// Een '2' geeft aan dat er plaatje in de 're-load-queue' staat om opnieuw ingeladen te worden, ivm beschikbaarheid RAM.
            /// </summary>
            public byte result1;
            /// <summary>
            /// <inheritdoc cref="result1"/>
            /// </summary>
            public byte result2;
            /// <summary>
            /// <inheritdoc cref="result1"/>
            /// </summary>
            public byte result3;
            /// <summary>
            /// <inheritdoc cref="result1"/>
            /// </summary>
            public byte result4;
            /// <inheritdoc/>
            protected override void ToArrayApi(ArrayStreamWriter stream)
            {
                // Field order is the wire order, so it must match the order used in FromArrayApi.
                stream.Write(result1);
                stream.Write(result2);
                stream.Write(result3);
                stream.Write(result4);
            }

            /// <inheritdoc/>
            protected override void FromArrayApi(ArrayStreamReader stream)
            {
                result1 = stream.ReadByte();
                result2 = stream.ReadByte();
                result3 = stream.ReadByte();
                result4 = stream.ReadByte();
            }
        }
        /// <summary>
        /// DoSelectorProduct request, start het standaard product wat aan de buitenzijde van de machine server-way opgestart kan worden.
        /// </summary>
        /// <param name="side">De kant.</param>
        /// <returns>True bij succes.</returns>
        public bool DoSelectorProduct(ProcSide_t side)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoSelectorProduct(side);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// DoSelectorProduct request, activeert het standaard product wat aan de buitenzijde van de machine server-way opgestart kan worden.
        /// Let op er kan slechts één selector-product tegelijk draaien.
        /// </summary>
        /// <param name="side">De kant.</param>
        /// <param name="apiDoSelectorProduct">Het te activeren selector-product.</param>
        /// <returns>True bij succes.</returns>
        public bool DoSelectorProduct(ProcSide_t side, ApiDoSelectorProduct apiDoSelectorProduct)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoSelectorProduct(side, apiDoSelectorProduct);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// GetSelectorProduct request, haalt het standaard product op wat aan de buitenzijde van de machine server-way opgestart kan worden.
        /// Let op er kan slechts één selector-product tegelijk draaien.
        /// </summary>
        /// <param name="selectorProduct">De response.</param>
        /// <param name="side">De kant.</param>
        /// <returns>True bij succes.</returns>
        public bool GetSelectorProduct(out ApiSelectorProduct selectorProduct, ProcSide_t side)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetSelectorProduct(out selectorProduct, side);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Vraagt de softwarematige serial-numbers op van de SysalioAir module.
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetSerialNumbers(out ApiSerialNumber resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetSerialNumbers(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Zet datum en tijd op de machine.
        /// </summary>
        /// <param name="dateTime">Data.</param>
        /// <param name="resp">Data.</param>
        /// <returns>True bij succes.</returns>
        public bool SetDateTime(ApiDateTime dateTime, out ApiDateTime resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.SetDateTime(dateTime, out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Data ophalen van datum en tijd.
        /// </summary>
        /// <param name="resp">De data.</param>
        /// <returns>True bij succes.</returns>
        public bool GetDateTime(out ApiDateTime resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetDateTime(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Vraagt de gegevens van de laatste 5 spoelmomenten aan.
        /// (mininum versie 1.1.9 of hoger)
        /// </summary>
        /// <param name="resp">De response.</param>
        /// <returns>True bij succes.</returns>
        public bool GetRinseDump(out ApiRinseDump resp)
        {
            try
            {
                OP_Start();
                return ApiFunctions.GetRinseDump(out resp);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Geeft de mogelijkheid van het activeren van het SteamFlush-proces op een gegeven side.
        /// LET OP! Bij een dualmachine kan ook maar 1 proces tegelijk actief zijn.
        /// </summary>
        /// <param name="side">Kant voor activatie.</param>
        /// <returns>True bij succes.</returns>
        public bool DoSteamFlush(ProcSide_t side)
        {
            try
            {
                OP_Start();
                return ApiFunctions.DoSteamFlush(side);
            }
            finally
            {
                OP_Stop();
            }
        }

        /// <summary>
        /// Aantal plaatjes, aanduiding Image00 tot Image09.
        /// </summary>
        public const int ImageCount = 10;

        /// <summary>
        /// Key van specified image, e.g. returns 'Image00' tot 'Image09'.
        /// </summary>
        /// <param name="index">Welke image, 0 t/m ImageCount-1.</param>
        /// <returns>De key-name</returns>
        public static string ImageKey(int index) => $"Image{index:00}"; // E.g. Image00, Image01, etc.

        /// <summary>
        /// Key van specified image, e.g. returns 'Sysalio:Image00' tot 'Sysalio:Image09'.
        /// </summary>
        /// <param name="index">Welke image, 0 t/m ImageCount-1.</param>
        /// <returns>De key-name</returns>
        public static string ImageFullKey(int index) => $"Sysalio:{ImageKey(index)}"; // Sysalio:Image00, etc.
    }
}
