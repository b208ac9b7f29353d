/*
 * Contract for a packet-based serial link. It covers settings for packet size, timing, retries and
 * the local address, and the queueing of outgoing packets. It also takes in received raw bytes,
 * handles start, pause and shutdown, and registers callbacks for received, sent, acknowledged and
 * timed-out packets.
 */
using System;
using static ValbeNia.Comm.SerialComm;

namespace ValbeNia.Comm {
  internal interface ISerialComm {
    int MaxPacketSize { get; set; }
    bool PortIsOpen { get; }
    bool PortIsIdle { get; }
    int ThreadSleepTime { get; set; }
    Packet_t LastSentPacket { get; }
    byte LastSequenceNumber { get; }
    int MaxSendRepetition { get; set; }
    TimeSpan ResponseTimeout { get; set; }
    TimeSpan AckTimeout { get; set; }
    byte Address { get; set; }

    event PacketEvent ackNackReceived;

    bool addRawData(byte[] data, int length);
    void Close();
    void Dispose();
    /// <summary>
    /// The overloads grow from a bare command to one that sets every header field; the last takes a
    /// packet that is already built.
    /// </summary>
    void EnqueuePacket(byte destination, byte command, byte sequenzNr);
    void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength);
    void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength, bool request);
    void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength, bool request, Encrypt_t encrypted, byte parity, ApplicationPort_t appPort, byte sequenzNr);
    void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength, byte sequenzNr);
    void EnqueuePacket(Packet_t p);
    void Pause();
    void RegisterAckTimeoutHandler(PacketHandler handler);
    void RegisterDataSentInterceptHandler(ByteArrayHandler handler);
    void RegisterNackFailHandler(PacketHandler handler);
    void RegisterPacketReceivedHandler(PacketHandler handler);
    void RegisterPacketSentHandler(PacketHandler handler);
    void RegisterResponseTimeoutHandler(PacketHandler handler);
    void Start();
    void StartThread();
  }
}
