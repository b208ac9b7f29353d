/*
 * Connects by port name or through AutoConnect, then sends a Command_t with a 16-bit parameter and
 * a payload. Send only reports success as a bool, while SendAndGetResponse also returns the reply
 * as a SerialComm.Packet_t.
 */
using ValbeNia.Comm;
using ValbeNia.Defines;
using System;

namespace ValbeNia.Services
{
    public interface ISerialService
    {
        /// <summary>
        /// Get or set a port communication speed - baudrate
        /// </summary>
        int Baudrate { get; set; }

        bool IsConnected { get; }

        string PortName { get; }

        bool Connect(string port);

        bool AutoConnect();

        void Disconnect();

        bool Send(Command_t cmd, UInt16 cmdParam, byte[] data);

        bool SendAndGetResponse(Command_t cmd, UInt16 cmdParam, byte[] data, out SerialComm.Packet_t packet, bool optional = default);
    }
}
