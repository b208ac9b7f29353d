using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Utils;
using Leader.Services;
using MachineStandIn;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ValbeNia.Comm;
using ValbeNia.Services;
using ValbeNiaExample;
using Xunit;
using static ValbeNia.Comm.SerialComm;

// SerialService's mutex is static, and a transfer that waits more than 50 ms for it fails.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValbeNia.Tests
{
    /// <summary>
    /// One end of an in-memory serial line; what one end writes the other end reads.
    /// </summary>
    public class MemoryPort : ISerialPort
    {
        private readonly List<byte> buffer = new List<byte>();
        public MemoryPort Peer;
        /// <summary>
        /// Sees each write and returns the bytes that reach the peer, or null to lose them.
        /// </summary>
        public Func<byte[], byte[]> Line = bytes => bytes;
        /// <summary>
        /// The ports that GetPortNames lists and Init hands out by name.
        /// </summary>
        public Dictionary<string, MemoryPort> Ports = new Dictionary<string, MemoryPort>();

        public event Action DataReceived;
        public bool IsOpen { get; private set; }
        public int BaudRate { get; set; }
        public string PortName { get; set; }
        public int ReadBufferSize { get; set; }
        public int WriteBufferSize { get; set; }

        public static (MemoryPort, MemoryPort) Pair()
        {
            var a = new MemoryPort();
            var b = new MemoryPort { Peer = a };
            a.Peer = b;
            return (a, b);
        }

        public string[] GetPortNames() => Ports.Keys.ToArray();
        public ISerialPort Init(string portName, int baudRate)
        {
            var port = Ports.GetValueOrDefault(portName, this);
            port.PortName = portName;
            return port;
        }
        public void Open() => IsOpen = true;
        public void Close() => IsOpen = false;

        public int Read(byte[] target, int offset, int count)
        {
            lock (buffer)
            {
                int n = Math.Min(count, buffer.Count);
                buffer.CopyTo(0, target, offset, n);
                buffer.RemoveRange(0, n);
                return n;
            }
        }

        public void Write(byte[] data, int offset, int count)
        {
            byte[] bytes = Line(data.Skip(offset).Take(count).ToArray());
            if (bytes != null && Peer?.IsOpen == true)
            {
                lock (Peer.buffer)
                    Peer.buffer.AddRange(bytes);
                Peer.DataReceived?.Invoke();
            }
        }
    }

    /// <summary>
    /// SerialService on one end of an in-memory line, and a peer SerialComm at the machine's
    /// address on the other that answers each request with Answer's payload (null: none).
    /// </summary>
    public sealed class Link : IDisposable
    {
        public readonly MemoryPort Api, Machine;
        public readonly SerialService Service;
        public readonly SerialComm Peer;
        public readonly List<byte[]> Sent = new List<byte[]>();
        public Func<Packet_t, byte[]> Answer = p => new byte[] { 1, 2, 3 };

        public Link()
        {
            (Api, Machine) = MemoryPort.Pair();
            Api.Line = bytes =>
            {
                lock (Sent)
                    Sent.Add(bytes);
                return bytes;
            };
            Peer = new SerialComm(65, Machine);
            Peer.RegisterPacketReceivedHandler(p =>
            {
                if (!p.request)
                    return;
                byte[] data = Answer(p) ?? new byte[0];
                Peer.EnqueuePacket(p.source, p.message, data, (ushort)data.Length, p.sequenceNumber);
            });
            Peer.Start();
            Service = new SerialService(Api);
            Assert.True(Service.Connect("api"));
        }

        /// <summary>
        /// The data frames (flag bit 0 clear) that the service wrote.
        /// </summary>
        public List<byte[]> DataFrames()
        {
            lock (Sent)
                return Sent.Where(f => (f[4] & 1) == 0).ToList();
        }

        public void Dispose()
        {
            Service.Disconnect();
            Peer.Dispose();
        }
    }

    /// <summary>
    /// The host's ILogger of the service, keeping each line.
    /// </summary>
    public class CaptureLogger : ILogger<ValbeNiaService>
    {
        public readonly List<string> Lines = new List<string>();
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            lock (Lines)
                Lines.Add($"{logLevel}: {formatter(state, exception)}");
        }
        public bool Contains(string line)
        {
            lock (Lines)
                return Lines.Contains(line);
        }
    }

    /// <summary>
    /// ValbeNiaService as a host builds it, on one end of a socat pty pair, with the machine
    /// stand-in on the other end.
    /// </summary>
    public sealed class MachineFixture : IDisposable
    {
        public readonly string ApiPort;
        public readonly CaptureLogger Log = new CaptureLogger();
        public readonly IConfigurationRoot Configuration;
        public readonly ValbeNiaService Service;
        private readonly List<string> received = new List<string>();
        private readonly Process socat;
        private readonly Machine machine;

        public MachineFixture()
        {
            string name = Path.Combine(Path.GetTempPath(), "valbenia-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            ApiPort = name + "-api";
            socat = Process.Start("socat", $"pty,raw,echo=0,link={name}-machine pty,raw,echo=0,link={ApiPort}");
            Assert.True(SpinWait.SpinUntil(() => File.Exists(name + "-machine") && File.Exists(ApiPort), 5000), "socat made no pty pair");
            machine = new Machine(new SerialPortAdapter(), line => { lock (received) received.Add(line); });
            machine.Start(name + "-machine");

            Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["Sysalio:ComPort"] = "1" }).Build();
            var services = new ServiceCollection()
                .AddSingleton<ILogger<ValbeNiaService>>(Log)
                .AddSingleton<IConfiguration<ValbeNiaService>>(new SectionConfiguration<ValbeNiaService>(Configuration.GetSection(ValbeNiaService.ConfigSectionName)))
                .BuildServiceProvider();
            Service = new ValbeNiaService(services);
            Assert.True(Service.SerialService.Connect(ApiPort));
        }

        /// <summary>
        /// Runs the call and waits until the stand-in has printed the line.
        /// </summary>
        public void AssertReceived(string line, Action call)
        {
            int mark;
            lock (received)
                mark = received.Count;
            call();
            bool found = SpinWait.SpinUntil(() => { lock (received) return received.Skip(mark).Contains(line); }, 2000);
            lock (received)
                Assert.True(found, $"The stand-in did not print '{line}' but: {string.Join(" | ", received.Skip(mark))}");
        }

        public void Dispose()
        {
            Service.SerialService.Disconnect();
            machine.Dispose();
            socat.Kill();
        }
    }
}
