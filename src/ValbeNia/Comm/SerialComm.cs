using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Utils;
using ValbeNia.Services;

namespace ValbeNia.Comm
{
    /// <summary>
    /// Packet layer between SerialService and the serial port. One frame on the wire, multi-byte
    /// values little-endian:
    /// <code>
    /// 0     STX 0x02
    /// 1     destination address
    /// 2     source address
    /// 3     sequence number
    /// 4     flags: bit 0 control frame (ACK/NACK), bit 1 request, bit 2 encrypted, bit 3 parity,
    ///       bits 4-5 application port
    /// 5     command (ACK 0x06 or NACK 0x15 in a control frame)
    /// 6-7   command parameter
    /// 8-9   payload length n
    /// 10..  payload, n bytes
    /// 10+n  check byte: XOR of bytes 1 to 9+n
    /// </code>
    /// One data packet is on the line at a time; the receiver acknowledges each valid data frame
    /// addressed to it and answers a damaged one with a NACK.
    /// </summary>
    public class SerialComm : ISerialComm
    {
        public const byte STX = 0x02;
        public const byte ACK = 0x06;
        public const byte NACK = 0x15;
        private const int HeaderSize = 10;

        public enum Encrypt_t : byte
        {
            None_e = 0,
        }

        public enum ApplicationPort_t : byte
        {
            Api_e = 0,
        }

        /// <summary>
        /// Command byte and its 16-bit parameter.
        /// </summary>
        public struct Message_t
        {
            public byte command;
            public ushort parameter;

            public Message_t(byte command, ushort parameter)
            {
                this.command = command;
                this.parameter = parameter;
            }
        }

        /// <summary>
        /// One packet; data is exactly the payload, and null when the packet carries none.
        /// </summary>
        public class Packet_t
        {
            public byte destination;
            public byte source;
            public byte sequenceNumber;
            public Message_t message;
            public bool request;
            public Encrypt_t encrypted;
            public byte parity;
            public ApplicationPort_t appPort;
            public byte[] data;
        }

        public delegate void PacketEvent(Packet_t packet);
        public delegate void PacketHandler(Packet_t packet);
        public delegate void ByteArrayHandler(byte[] data);

        public event PacketEvent ackNackReceived;

        public int MaxPacketSize { get; set; } = 1024;
        public bool PortIsOpen => serialPort.IsOpen;
        public bool PortIsIdle { get { lock (sync) return queue.Count == 0 && onLine == null && awaiting == null; } }
        public int ThreadSleepTime { get; set; } = 5;
        public Packet_t LastSentPacket { get; private set; }
        public byte LastSequenceNumber { get; private set; }
        public int MaxSendRepetition { get; set; } = 2;
        public TimeSpan ResponseTimeout { get; set; } = TimeSpan.FromMilliseconds(400);
        public TimeSpan AckTimeout { get; set; } = TimeSpan.FromMilliseconds(100);
        public byte Address { get; set; }

        private readonly ISerialPort serialPort;
        private readonly object sync = new object();
        private readonly object writeSync = new object();
        private readonly Queue<Packet_t> queue = new Queue<Packet_t>();
        private readonly List<byte> received = new List<byte>();
        private readonly AutoResetEvent wakeUp = new AutoResetEvent(false);
        private readonly AutoResetEvent dataReceived = new AutoResetEvent(false);
        private Thread worker;
        private volatile bool running;
        private volatile bool paused;

        /// <summary>
        /// The data packet on the line: sent, waiting for its ACK.
        /// </summary>
        private Packet_t onLine;
        private int sendCount;
        private bool nacked;
        private DateTime sentAt;

        /// <summary>
        /// The acknowledged request that waits for its reply.
        /// </summary>
        private Packet_t awaiting;
        private DateTime ackedAt;

        /// <summary>
        /// The last data frame handed on, to know a repeat whose ACK was lost.
        /// </summary>
        private byte[] lastFrame;
        private DateTime lastFrameAt;

        private PacketHandler packetSent, packetReceived, ackTimeout, nackFail, responseTimeout;
        private ByteArrayHandler dataSentIntercept;

        public SerialComm(byte address, ISerialPort serialPort)
        {
            Address = address;
            this.serialPort = serialPort;
            // A new connection starts elsewhere in the sequence, so that its first frame is not
            // taken for a repeat of the last frame of the connection before.
            LastSequenceNumber = (byte)Random.Shared.Next(256);
        }

        public void RegisterAckTimeoutHandler(PacketHandler handler) => ackTimeout = handler;
        public void RegisterDataSentInterceptHandler(ByteArrayHandler handler) => dataSentIntercept = handler;
        public void RegisterNackFailHandler(PacketHandler handler) => nackFail = handler;
        public void RegisterPacketReceivedHandler(PacketHandler handler) => packetReceived = handler;
        public void RegisterPacketSentHandler(PacketHandler handler) => packetSent = handler;
        public void RegisterResponseTimeoutHandler(PacketHandler handler) => responseTimeout = handler;

        public void Start()
        {
            serialPort.DataReceived += OnDataReceived;
            serialPort.Open();
            running = true;
            new Thread(Read) { IsBackground = true, Name = "SerialComm reader" }.Start();
            StartThread();
        }

        public void StartThread()
        {
            paused = false;
            lock (sync)
            {
                if (worker == null)
                {
                    running = true;
                    worker = new Thread(Work) { IsBackground = true, Name = "SerialComm" };
                    worker.Start();
                }
            }
            wakeUp.Set();
        }

        public void Pause() => paused = true;

        public void Close()
        {
            running = false;
            wakeUp.Set();
            dataReceived.Set();
            serialPort.DataReceived -= OnDataReceived;
            if (serialPort.IsOpen)
                serialPort.Close();
        }

        public void Dispose() => Close();

        /// <summary>
        /// Sends an ACK or NACK control frame for the sequence number at once, ahead of the queue.
        /// </summary>
        public void EnqueuePacket(byte destination, byte command, byte sequenzNr)
        {
            Write(new Packet_t { destination = destination, source = Address, sequenceNumber = sequenzNr, message = new Message_t(command, 0) }, true);
        }

        public void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength)
        {
            EnqueuePacket(destination, message, data, dataLength, false);
        }

        public void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength, bool request)
        {
            byte sequenzNr;
            lock (sync)
                sequenzNr = ++LastSequenceNumber;
            EnqueuePacket(destination, message, data, dataLength, request, Encrypt_t.None_e, 0, ApplicationPort_t.Api_e, sequenzNr);
        }

        public void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength, byte sequenzNr)
        {
            EnqueuePacket(destination, message, data, dataLength, false, Encrypt_t.None_e, 0, ApplicationPort_t.Api_e, sequenzNr);
        }

        public void EnqueuePacket(byte destination, Message_t message, byte[] data, ushort dataLength, bool request, Encrypt_t encrypted, byte parity, ApplicationPort_t appPort, byte sequenzNr)
        {
            EnqueuePacket(new Packet_t
            {
                destination = destination,
                source = Address,
                sequenceNumber = sequenzNr,
                message = message,
                request = request,
                encrypted = encrypted,
                parity = parity,
                appPort = appPort,
                data = dataLength == 0 ? null : data.Take(dataLength).ToArray(),
            });
        }

        public void EnqueuePacket(Packet_t p)
        {
            if (p.data?.Length > MaxPacketSize)
                throw new ArgumentException($"Payload of {p.data.Length} bytes is longer than {MaxPacketSize}");
            lock (sync)
                queue.Enqueue(p);
            wakeUp.Set();
        }

        /// <summary>
        /// Parses frames from the bytes read, across calls: bytes that start no frame are skipped,
        /// and a frame whose length passes MaxPacketSize is dropped.
        /// </summary>
        /// <returns><c>true</c> if a whole valid frame was read.</returns>
        public bool addRawData(byte[] data, int length)
        {
            bool rc = false;
            lock (received)
            {
                received.AddRange(data.Take(length));
                while (true)
                {
                    int start = received.IndexOf(STX);
                    received.RemoveRange(0, start < 0 ? received.Count : start);
                    if (received.Count < HeaderSize)
                        break;
                    int n = received[8] | received[9] << 8;
                    if (n > MaxPacketSize)
                    {
                        received.RemoveAt(0);
                        continue;
                    }
                    if (received.Count < HeaderSize + n + 1)
                        break;
                    byte[] frame = received.GetRange(0, HeaderSize + n + 1).ToArray();
                    if (frame[^1] == Check(frame))
                    {
                        received.RemoveRange(0, frame.Length);
                        Handle(frame);
                        rc = true;
                    }
                    else
                    {
                        // Damaged: answered with a NACK when it is for us, then searched again
                        // from the next byte.
                        if (frame[1] == Address)
                            EnqueuePacket(frame[2], NACK, frame[3]);
                        received.RemoveAt(0);
                    }
                }
            }
            return rc;
        }

        private static byte Check(byte[] frame)
        {
            byte check = 0;
            for (int i = 1; i < frame.Length - 1; i++)
                check ^= frame[i];
            return check;
        }

        private void OnDataReceived() => dataReceived.Set();

        /// <summary>
        /// Reads on a thread of its own, so that receiving never waits for the thread pool that
        /// raises DataReceived. A port whose Read waits for data is read at once; one whose Read
        /// answers 0 is read again when DataReceived tells of data.
        /// </summary>
        private void Read()
        {
            byte[] buffer = new byte[4096];
            try
            {
                while (running)
                {
                    int n = serialPort.Read(buffer, 0, buffer.Length);
                    if (n > 0)
                        addRawData(buffer, n);
                    else
                        dataReceived.WaitOne();
                }
            }
            catch
            {
                // The port was closed while reading.
            }
        }

        private void Handle(byte[] frame)
        {
            var stream = new ArrayStreamReader(new MemoryStream(frame, 1, frame.Length - 2));
            var p = new Packet_t { destination = stream.ReadByte(), source = stream.ReadByte(), sequenceNumber = stream.ReadByte() };
            byte flags = stream.ReadByte();
            p.request = (flags & 0x02) != 0;
            p.encrypted = (Encrypt_t)(flags >> 2 & 1);
            p.parity = (byte)(flags >> 3 & 1);
            p.appPort = (ApplicationPort_t)(flags >> 4 & 3);
            p.message = new Message_t(stream.ReadByte(), stream.ReadUShort());
            int n = stream.ReadUShort();
            p.data = n == 0 ? null : stream.ReadBytes(n);

            if (p.destination != Address)
                return;

            if ((flags & 0x01) != 0)
            {
                ackNackReceived?.Invoke(p);
                Packet_t sent = null;
                lock (sync)
                {
                    if (onLine == null || p.source != onLine.destination || p.sequenceNumber != onLine.sequenceNumber)
                        return;
                    if (p.message.command == NACK)
                    {
                        // Sent again by the worker, or given up there after the last repetition.
                        nacked = true;
                        sentAt = DateTime.MinValue;
                    }
                    else if (p.message.command == ACK)
                    {
                        sent = onLine;
                        onLine = null;
                        if (sent.request)
                        {
                            awaiting = sent;
                            ackedAt = DateTime.UtcNow;
                        }
                    }
                }
                wakeUp.Set();
                if (sent != null)
                    packetSent?.Invoke(sent);
                return;
            }

            EnqueuePacket(p.source, ACK, p.sequenceNumber);
            lock (sync)
            {
                // A repeat of the frame just handed on: its ACK was lost, so it is only
                // acknowledged again.
                if (lastFrame != null && lastFrame.SequenceEqual(frame) && DateTime.UtcNow - lastFrameAt < AckTimeout * (MaxSendRepetition + 1))
                    return;
                lastFrame = frame;
                lastFrameAt = DateTime.UtcNow;
                Packet_t request = awaiting ?? (onLine?.request == true ? onLine : null);
                if (request != null && p.source == request.destination && !p.request)
                {
                    // A reply with another sequence number answers an earlier request, too late:
                    // it is not the answer to this one.
                    if (p.sequenceNumber != request.sequenceNumber)
                        return;
                    // The answer; it also stands for an ACK that did not come through.
                    awaiting = null;
                    if (onLine == request)
                        onLine = null;
                }
            }
            wakeUp.Set();
            packetReceived?.Invoke(p);
        }

        private void Work()
        {
            while (running)
            {
                wakeUp.WaitOne(ThreadSleepTime);
                PacketHandler handler = null;
                Packet_t failed = null, next = null;
                lock (sync)
                {
                    DateTime now = DateTime.UtcNow;
                    if (awaiting != null && now - ackedAt > ResponseTimeout)
                    {
                        failed = awaiting;
                        awaiting = null;
                        handler = responseTimeout;
                    }
                    else if (onLine != null && now - sentAt > AckTimeout)
                    {
                        if (sendCount > MaxSendRepetition)
                        {
                            failed = onLine;
                            onLine = null;
                            handler = nacked ? nackFail : ackTimeout;
                        }
                        else
                        {
                            next = onLine;
                        }
                    }
                    if (onLine == null && !paused && queue.Count > 0)
                    {
                        next = onLine = queue.Dequeue();
                        sendCount = 0;
                    }
                    if (next != null)
                    {
                        sendCount++;
                        nacked = false;
                        sentAt = now;
                    }
                }
                if (failed != null)
                    handler?.Invoke(failed);
                if (next != null)
                {
                    LastSentPacket = next;
                    Write(next, false);
                }
            }
        }

        private void Write(Packet_t p, bool control)
        {
            var stream = new ArrayStreamWriter(new MemoryStream());
            stream.Write(STX);
            stream.Write(p.destination);
            stream.Write(p.source);
            stream.Write(p.sequenceNumber);
            stream.Write((byte)((control ? 1 : 0) | (p.request ? 2 : 0) | ((byte)p.encrypted & 1) << 2 | (p.parity & 1) << 3 | ((byte)p.appPort & 3) << 4));
            stream.Write(p.message.command);
            stream.Write(p.message.parameter);
            stream.Write((ushort)(p.data?.Length ?? 0));
            stream.Write(p.data ?? new byte[0]);
            stream.Write((byte)0);
            byte[] frame = stream.ToArray();
            frame[^1] = Check(frame);
            try
            {
                lock (writeSync)
                    serialPort.Write(frame, 0, frame.Length);
                dataSentIntercept?.Invoke(frame);
            }
            catch
            {
                // A packet not written is sent again after AckTimeout.
            }
        }
    }
}
