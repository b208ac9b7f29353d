/*
 * Stands in for a serial connection without any port: connecting only flips IsConnected, every
 * send reports success, and every response is a fresh packet holding 100 zero bytes.
 */
using ValbeNia.Comm;
using ValbeNia.Defines;

using static ValbeNia.Comm.SerialComm;

namespace ValbeNia.Services
{
    internal class MockSerialService : ISerialService
    {
        /// <summary>
        /// Both arguments are ignored, so Baudrate starts at zero and nothing is logged.
        /// </summary>
        public MockSerialService(IExchange exchangeService, int baudrate)
        {

        }

        public int Baudrate { get; set; }

        public bool IsConnected { get; private set; } = false;

        public string PortName => "MOCKED_PORT";

        public bool AutoConnect()
        {
            IsConnected = true;
            return true;
        }

        public bool Connect(string port)
        {
            IsConnected = true;
            return true;
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public bool Send(Command_t cmd, ushort cmdParam, byte[] data)
        {
            return true;
        }

        public bool SendAndGetResponse(Command_t cmd, ushort cmdParam, byte[] data, out Packet_t packet, bool optional = false)
        {
            packet = new Packet_t();
            // This buffer is never null, so SendAndGetResponseData in ApiFunctions always passes
            // it to CreateFromArrayApi.
            packet.data = new byte[100];
            return true;
        }
    }
}
