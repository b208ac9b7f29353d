using System;
using System.Threading;
using ValbeNia.Comm;
using ValbeNia.Defines;
using System.Threading.Tasks;

using static ValbeNia.Comm.SerialComm;

namespace ValbeNia.Services
{
    /// <summary>
    /// Serial transport: sends one packet at a time through a process-wide mutex and waits for the
    /// sent, received, timeout or nack callbacks.
    /// </summary>
    public class SerialService : ISerialService, IDisposable
    {
        /// <summary>
        /// Static, so all instances share one lock and only one transfer runs at a time across
        /// every port in the process.
        /// </summary>
        private static Mutex mutex = new Mutex();

        /// <summary>
        /// Destination address of all enqueued requests: the machine
        /// </summary>
        private const byte DESTINATION_ADDRESS = 65;

        /// <summary>
        /// port handler class of PCL
        /// </summary>
        private ISerialPort serialPort = null;

        /// <summary>
        /// Whether the port of the serial communication is open.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                if (Comm == null)
                {
                    return false;
                }

                return Comm.PortIsOpen;
            }
        }

        /// <summary>
        /// The name of the port last connected to.
        /// </summary>
        public virtual string PortName { get; set; }

        /// <summary>
        /// Gets or sets the baudrate.
        /// </summary>
        /// <value>The baudrate.</value>
        public int Baudrate { get; set; } = 115200;

        /// <summary>
        /// Gets or sets the source address.
        /// </summary>
        /// <value>The source address.</value>
        public byte SourceAddress { get; set; } = 64;

        /// <summary>
        /// Serial communication component
        /// </summary>
        /// <value>The comm.</value>
        private ISerialComm Comm
        {
            get;
            set;
        }

        /// <summary>
        /// For optional logging, etc
        /// </summary>
        /// <value>The exchange service.</value>
        protected IExchange ExchangeService
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the serial communication factory. Internal used for unit tests.
        /// </summary>
        /// <value>The comm factory.</value>
        internal SerialCommFactory CommFactory { get; set; } = new SerialCommFactory();

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialService"/> class.
        /// </summary>
        /// <param name="serialPort">Serial port.</param>
        /// <param name="exchangeService">Exchange service. Optional</param>
        public SerialService(ISerialPort serialPort, IExchange exchangeService = null)
        {
            this.serialPort = serialPort;
            ExchangeService = exchangeService;
        }

        /// <summary>
        /// Autos the connect.
        /// </summary>
        /// <returns><c>true</c>, if connect was successful, <c>false</c> otherwise.</returns>
        public virtual bool AutoConnect()
        {
            bool rc = false;

            ExchangeService?.Debug($"COM: Start Auto-Connect mechanism");

            // Tries each port in turn and keeps the first one that accepts a GetStatus send; ports
            // that fail are disconnected again.
            foreach (var port in serialPort.GetPortNames())
            {
                if (Connect(port))
                {
                    ExchangeService?.Debug($"COM: Send GetStatus() request and wait for response");

                    // Only the send is checked here, not a reply, so success means the packet was
                    // sent without ack timeout or nack.
                    rc = Send(Command_t.GetStatus_e, 0, null);

                    if (rc == true)
                    {
                        ExchangeService?.Debug($"COM: Successfully receive GetStatus() response");
                        break;
                    }
                    else
                    {
                        ExchangeService?.Debug($"COM: NO GetStatus() response");
                        Disconnect();
                    }
                }
            }

            ExchangeService?.Info($"COM: Auto-connect {(rc == true ? $"was successful on {PortName}" : "failed")}");

            return rc;
        }


        /// <summary>
        /// connect to a certain port and creates SerialComm component
        /// </summary>
        /// <returns><c>true</c>, if connect was successful, <c>false</c> otherwise.</returns>
        /// <param name="port">Port.</param>
        public virtual bool Connect(string port)
        {
            bool rc = true;

            try
            {
                // Cleared first so PortName stays empty if creating or starting the comm throws.
                PortName = "";
                // Any earlier connection is disposed before a new one replaces it.
                Comm?.Dispose();

                // serialPort
                Comm = CommFactory.Create(SourceAddress, serialPort.Init(port, Baudrate));
                Comm.Start();

                // check if port has been opened by SerialComm
                rc = Comm.PortIsOpen;
                PortName = port;

            }
            catch
            {
                rc = false;
            }

            ExchangeService?.Info($"COM: Connection on {port} {(rc == true ? "was successful" : "failed")}");

            return rc;
        }

        /// <summary>
        /// Disconnects the component
        /// </summary>
        public virtual void Disconnect()
        {
            try
            {
                if (Comm != null && Comm.PortIsOpen)
                {
                    ExchangeService?.Info($"COM: Disconnect {PortName}");
                }

                // Comm is not set to null, so IsConnected depends on PortIsOpen of the disposed
                // instance.
                Comm?.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Destroy this instance.
        /// </summary>
        public virtual void Dispose()
        {
            ExchangeService?.Info($"COM: Disconnect Port");
            try
            {
                Comm?.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sending data.
        /// </summary>
        /// <param name="cmd">Command.</param>
        /// <param name="cmdParam">Command parameter.</param>
        /// <param name="data">Data.</param>
        /// <returns>true if transmission was successftul, otherwise false</returns>
        public virtual bool Send(Command_t cmd, ushort cmdParam, byte[] data)
        {
            Packet_t packet;
            Message_t message = new Message_t((byte)cmd, cmdParam);

            return Send(message, data, ExpectResponse_t.NoResponse_e, out packet);
        }

        /// <summary>
        /// Sends and wait for the response.
        /// </summary>
        /// <returns><c>true</c>, if sent was sent and got response, <c>false</c> otherwise.</returns>
        /// <param name="cmd">Command.</param>
        /// <param name="cmdParam">Command parameter.</param>
        /// <param name="data">Data.</param>
        /// <param name="packet">Next valid packet, response on this instance.</param>
        /// <param name="optional">The data received is optional, to execute an other command</param>
        public virtual bool SendAndGetResponse(Command_t cmd, ushort cmdParam, byte[] data, out Packet_t packet, bool optional = false)
        {
            Message_t message = new Message_t((byte)cmd, cmdParam);

            return Send(message, data, optional == false ? ExpectResponse_t.DataRequired_e : ExpectResponse_t.DataOptional_e, out packet);
        }


        private enum ExpectResponse_t
        {
            /// <summary>
            /// no response is expected
            /// </summary>
            NoResponse_e,
            /// <summary>
            /// required response is expected
            /// </summary>
            DataRequired_e,
            /// <summary>
            /// optional response is expected
            /// </summary>
            DataOptional_e
        }


        /// <summary>
        /// Wait for a response with defined expected packet (msg, respParam, respLen):
        /// new CSerialComm stuff
        /// </summary>
        /// <param name="message">Message to send</param>
        /// <param name="data">Data to send</param>
        /// <param name="expectResponse">Should a data response be expected?</param>
        /// <param name="packet">The cummulated response packet data</param>
        /// <returns><c>true</c>, if expected packet was received, <c>false</c> otherwise.</returns>
        private bool Send(Message_t message, byte[] data, ExpectResponse_t expectResponse, out Packet_t packet)
        {
            Packet_t _packet = new Packet_t();

            if (this.Comm == null || !this.Comm.PortIsOpen)
            {
                packet = _packet;
                return false;
            }

            bool rc = false;
            try
            {
                // If the lock is not free within 50 ms, the call returns false without sending
                // anything.
                if (mutex.WaitOne(50))
                {
                    TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

                    try
                    { 
                        // Handlers are registered again on every send, and the shared comm keeps
                        // them. The callback writes to this call's _packet and tcs.
                        Comm.RegisterPacketSentHandler(p => 
                        { 
                            // wir dürfen hier keine empfangenen Daten mit der nächsten Send überschreiben.
                            // Nur beim einfachen Send gibt es kein Response.
                            if (expectResponse == ExpectResponse_t.NoResponse_e)
                            {
                                // do not set this in e2 classic
                                _packet = p;
                                // Completes a send without response as soon as the packet is sent.
                                // For requests that expect a reply, only the received packet
                                // completes the wait, so sent data cannot overwrite it.
                                tcs.TrySetResult(true);
                            }
                        });

                        Comm.RegisterResponseTimeoutHandler(a => { tcs.TrySetResult(false); });
                        Comm.RegisterAckTimeoutHandler(a => { tcs.TrySetResult(false); });

                        Comm.RegisterPacketReceivedHandler(p => 
                        {
                            _packet = p;
                            // For an optional reply any packet counts as success; a required reply
                            // must carry data.
                            tcs.TrySetResult(expectResponse == ExpectResponse_t.DataOptional_e ? true : p.data != null);
                        });

                        Comm.RegisterNackFailHandler(a => { tcs.TrySetResult(false); });
                        
                        ushort dataLength;
                        if (data == null)
                        {
                            // A null payload is sent as a 2-byte buffer with length 0, so the comm
                            // always gets a non-null array.
                            data = new byte[2];
                            dataLength = 0;
                        }
                        else
                        {
                            dataLength = (ushort)data.Length;
                        }

                        if (expectResponse == ExpectResponse_t.NoResponse_e)
                        {
                            Comm.EnqueuePacket(DESTINATION_ADDRESS, message, data, dataLength);
                        }
                        else
                        {
                            // The final true marks the packet as waiting for a response.
                            Comm.EnqueuePacket(DESTINATION_ADDRESS, message, data, dataLength, true);
                        }
                    }
                    catch
                    {
                        tcs.TrySetResult(false);
                    }

                    // The whole transfer is limited to 800 ms; after that it counts as failed.
                    tcs.Task.Wait(800);

                    if (tcs.Task.IsCompleted == false)
                    {
                        // Fixes the result at false so a later callback cannot change it after the
                        // timeout.
                        tcs.TrySetResult(false);
                    }

                    // Released before reading the result. If an exception is thrown between
                    // WaitOne and this point, the mutex is not released.
                    mutex.ReleaseMutex();
                    rc = tcs.Task.Result;
                }
                packet = _packet;
            }
            catch
            {
                packet = _packet;
            }

            return rc;
        }
    }

}
