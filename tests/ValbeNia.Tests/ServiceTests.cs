/*
 * Tests how ApiFunctions and SerialService behave when transfers fail, the port is not connected,
 * or a reply carries no data, and how AutoConnect picks a port. Most tests use a Link whose peer
 * is disposed or answers null. The assertions cover return values, out parameters, the frames sent
 * and the events raised.
 */
using System.Collections.Generic;
using System.Linq;
using Leader.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ValbeNia.DataObject;
using ValbeNia.Defines;
using ValbeNia.Services;
using Xunit;
using static ValbeNia.Comm.SerialComm;

namespace ValbeNia.Tests
{
    /// <summary>
    /// The rules of ApiFunctions and SerialService that the jobs rest on.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public void FailedTransferTriedOnceMoreBetweenPairedEvents()
        {
            using var link = new Link();
            // With the peer disposed, nothing acknowledges or answers, so every transfer fails.
            link.Peer.Dispose();
            var api = new ApiFunctions(link.Service);
            var events = new List<string>();
            api.TransmissionStart += cmd => events.Add($"start {cmd}");
            api.TransmissionEnd += cmd => events.Add($"end {cmd}");

            Assert.False(api.DoRinse(ProcSide_t.Left_e));
            Assert.False(api.GetStatus(out ApiStatus status));
            Assert.Null(status);

            // Two transfers a call, each with a sequence number of its own.
            Assert.Equal(4, link.DataFrames().Select(f => f[3]).Distinct().Count());
            // The start and end events fire once per API call, not once per transfer, and the end
            // event fires even on failure.
            Assert.Equal(new[] { "start DoRinse_e", "end DoRinse_e", "start GetStatus_e", "end GetStatus_e" }, events);
        }

        [Fact]
        public void NotConnectedLogsAnErrorAndSendsNothing()
        {
            var log = new CaptureLogger();
            var host = new ValbeNiaService(new ServiceCollection().AddSingleton<ILogger<ValbeNiaService>>(log).BuildServiceProvider());
            var port = new MemoryPort();
            // The SerialService wraps a MemoryPort that was never connected. The host's logger
            // captures the error lines.
            var api = new ApiFunctions(new SerialService(port), host);
            bool started = false;
            api.TransmissionStart += cmd => started = true;

            Assert.False(api.DoSteamFlush(ProcSide_t.Left_e));
            Assert.False(api.GetVersion(out _));
            Assert.False(started);
            // One error line per call, and no TransmissionStart event, so nothing reaches the
            // port.
            Assert.Equal(2, log.Lines.Count(l => l == "Error: SerialService not CONNECTED"));
        }

        [Fact]
        public void FailedScreenAndSelectorQueries()
        {
            // Answer returning null makes the peer reply without data.
            using var link = new Link { Answer = p => null };
            var api = new ApiFunctions(link.Service);

            Assert.False(api.GetSelectorProduct(out ApiSelectorProduct product, ProcSide_t.Right_e));
            Assert.Null(product);
            Assert.False(api.GetBlockedScreenState(out ScreensaverState_t state));
            // On failure each out parameter gets its default: null, ScreensaverState_t.Undef_e and
            // 0.
            Assert.Equal(ScreensaverState_t.Undef_e, state);
            Assert.False(api.GetCustomScreenState(out int customState));
            Assert.Equal(0, customState);
        }

        [Fact]
        public void OptionalReplySucceedsWithoutDataRequiredDoesNot()
        {
            using var link = new Link { Answer = p => null };

            // With optional set, a reply without data still counts as success and leaves
            // packet.data null.
            Assert.True(link.Service.SendAndGetResponse(Command_t.GetRinseDump_e, 0, null, out Packet_t packet, optional: true));
            Assert.Null(packet.data);
            Assert.False(link.Service.SendAndGetResponse(Command_t.GetRinseDump_e, 0, null, out packet));
            // GetRinseDump succeeds on a data-less reply just like the optional call, and returns
            // a null dump.
            Assert.True(new ApiFunctions(link.Service).GetRinseDump(out ApiRinseDump dump));
            Assert.Null(dump);
        }

        [Fact]
        public void AutoConnectKeepsTheFirstPortThatAnswers()
        {
            using var link = new Link();
            // Disconnecting the link's service frees link.Api so the new SerialService can open
            // it.
            link.Service.Disconnect();
            var silent = new MemoryPort();
            var unused = new MemoryPort();
            var ports = new MemoryPort { Ports = { ["silent"] = silent, ["machine"] = link.Api, ["unused"] = unused } };
            var service = new SerialService(ports);

            Assert.True(service.AutoConnect());
            Assert.Equal("machine", service.PortName);
            Assert.True(service.IsConnected);
            // The silent port was tried and closed again after it failed to answer.
            Assert.False(silent.IsOpen);
            // The unused port never gets a PortName, so the search stops at the port that
            // answered.
            Assert.Null(unused.PortName);
            service.Disconnect();
        }
    }
}
