/*
 * Tests SerialComm from both ends of a link: as SerialService drives it through a Link and a
 * MemoryPort pair, and as a machine-side instance that is handed raw bytes directly. Machine-side
 * tests call addRawData with frames built by Frame and inspect the frames the comm writes back.
 * Link-based tests tamper with the bytes on a port's Line delegate to damage frames or record
 * NACKs. Timing tests set short AckTimeout values and wait on TaskCompletionSource results set by
 * the registered handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValbeNia.Comm;
using ValbeNia.Defines;
using Xunit;
using static ValbeNia.Comm.SerialComm;

namespace ValbeNia.Tests
{
    /// <summary>
    /// SerialComm, as SerialService drives it and as the machine's side receives.
    /// </summary>
    public class SerialCommTests
    {
        /// <summary>
        /// A data frame from 64 to 65 in the wire layout of the README.
        /// </summary>
        private static byte[] Frame(byte sequenceNumber, byte command, params byte[] payload)
        {
            // Byte 0 is the destination 0x41 (65) and byte 1 the source 0x40 (64), then the
            // sequence number and a 0x02 type byte. The parameter is 0x1234 stored low byte first,
            // followed by a 16-bit length written as the payload count and a 0x00 high byte.
            var frame = new List<byte> { 0x41, 0x40, sequenceNumber, 0x02, command, 0x34, 0x12, (byte)payload.Length, 0x00 };
            frame.AddRange(payload);
            // The checksum is the XOR of every byte so far; STX is inserted afterwards, so it is
            // not part of the checksum. For an empty payload the frame is 11 bytes.
            frame.Add(frame.Aggregate((byte)0, (check, b) => (byte)(check ^ b)));
            frame.Insert(0, 0x02);
            return frame.ToArray();
        }

        /// <summary>
        /// A SerialComm at the machine's address whose own writes are kept.
        /// </summary>
        private static SerialComm Machine(List<byte[]> written, List<Packet_t> received)
        {
            var (port, _) = MemoryPort.Pair();
            // The Line delegate passes bytes through unchanged and keeps a copy of each write, so
            // the ACKs the comm sends can be checked.
            port.Line = bytes => { written.Add(bytes); return bytes; };
            var comm = new SerialComm(65, port);
            comm.RegisterPacketReceivedHandler(received.Add);
            return comm;
        }

        [Fact]
        public void RequestAnsweredByPeer()
        {
            using var link = new Link();
            Packet_t request = null;
            // The peer's answer callback records the incoming request and returns the payload of
            // the reply.
            link.Answer = p => { request = p; return new byte[] { 9, 8, 7 }; };

            Assert.True(link.Service.SendAndGetResponse(Command_t.GetSensorValues_e, 0x0102, new byte[] { 5 }, out Packet_t answer));
            Assert.Equal(new byte[] { 9, 8, 7 }, answer.data);
            Assert.Equal((byte)Command_t.GetSensorValues_e, answer.message.command);
            // The request must go out from 64 to 65 with the request flag set and carry the
            // parameter passed to SendAndGetResponse.
            Assert.Equal(((byte)64, (byte)65, true, (ushort)0x0102), (request.source, request.destination, request.request, request.message.parameter));
            Assert.Equal(new byte[] { 5 }, request.data);
            Assert.Equal(request.sequenceNumber, answer.sequenceNumber);
            // A plain Send with null data must also succeed over the same link.
            Assert.True(link.Service.Send(Command_t.DoRinse_e, 1, null));
        }

        [Fact]
        public void FrameSplitOverReadsAfterNoise()
        {
            var written = new List<byte[]>();
            var received = new List<Packet_t>();
            var comm = Machine(written, received);
            // The frame is 14 bytes: STX, nine header bytes, three payload bytes and the checksum.
            // It is fed below in chunks of 4, 5 and 5 bytes.
            byte[] frame = Frame(7, 0x11, 1, 2, 3);
            // Noise, then a start byte whose length (0xFFFF) passes MaxPacketSize.
            byte[] noise = { 0x55, 0x00, 0x02, 0x41, 0x40, 0x01, 0x02, 0x00, 0x00, 0x00, 0xFF, 0xFF };

            // addRawData returns false until a complete, valid frame has been taken in. The bogus
            // header must be discarded rather than held waiting for 0xFFFF bytes.
            Assert.False(comm.addRawData(noise.Concat(frame.Take(4)).ToArray(), noise.Length + 4));
            Assert.False(comm.addRawData(frame.Skip(4).Take(5).ToArray(), 5));
            Assert.True(comm.addRawData(frame.Skip(9).ToArray(), frame.Length - 9));

            var packet = Assert.Single(received);
            Assert.Equal(((byte)7, (byte)0x11, (ushort)0x1234), (packet.sequenceNumber, packet.message.command, packet.message.parameter));
            Assert.Equal(new byte[] { 1, 2, 3 }, packet.data);
            // The ACK for sequence number 7 goes back to 64.
            Assert.Equal(new byte[] { STX, 0x40, 0x41, 7, 0x01, ACK }, Assert.Single(written).Take(6));
        }

        [Fact]
        public void RepeatedFrameHandedOnOnce()
        {
            var written = new List<byte[]>();
            var received = new List<Packet_t>();
            var comm = Machine(written, received);
            byte[] frame = Frame(3, 0x01);

            // The same sequence number arriving twice is acknowledged both times but handed to the
            // handler once.
            comm.addRawData(frame, frame.Length);
            comm.addRawData(frame, frame.Length);
            // The length passed is frame.Length, which still fits because Frame(4, 0x01) also has
            // an empty payload and is the same 11 bytes.
            comm.addRawData(Frame(4, 0x01), frame.Length);

            Assert.Equal(new byte[] { 3, 4 }, received.Select(p => p.sequenceNumber));
            // Byte 3 of each ACK is the sequence number it acknowledges.
            Assert.Equal(new byte[] { 3, 3, 4 }, written.Select(f => f[3]));
            // A frame with a zero length field yields null data, not an empty array.
            Assert.Null(received[0].data);
        }

        [Fact]
        public void DamagedFrameNackedAndResent()
        {
            using var link = new Link();
            var nacks = new List<byte[]>();
            link.Machine.Line = bytes =>
            {
                // In the frames the machine writes, byte 5 holds ACK or NACK, as the ACK check in
                // FrameSplitOverReadsAfterNoise shows.
                if (bytes[5] == NACK)
                    nacks.Add(bytes);
                return bytes;
            };
            int dataFrames = 0;
            var line = link.Api.Line;
            link.Api.Line = bytes =>
            {
                bytes = line(bytes);
                // An even byte 4 marks a data frame (0x02 in Frame, 0x01 in the ACK). Only the
                // first data frame is damaged: bit 7 of byte 10, the first payload byte, is
                // flipped so the checksum no longer matches.
                if ((bytes[4] & 1) == 0 && dataFrames++ == 0)
                    bytes = bytes.ToArray().Select((b, i) => i == 10 ? (byte)(b ^ 0x80) : b).ToArray();
                return bytes;
            };

            Assert.True(link.Service.Send(Command_t.DoEtcCalibration_e, 1, new byte[] { 1 }));
            // Two data frames means the damaged one was NACKed and resent once, and the resend got
            // through.
            Assert.Equal(2, dataFrames);
            // The NACK carries the sequence number of the damaged frame.
            Assert.Equal(link.DataFrames()[0][3], Assert.Single(nacks)[3]);
        }

        [Fact]
        public void GivesUpAfterRepetitions()
        {
            // No ACK at all: sent 1 + MaxSendRepetition times, then the AckTimeout handler.
            var (port, peer) = MemoryPort.Pair();
            var frames = new List<byte[]>();
            // With no started peer nothing is ever acknowledged. The 30 ms AckTimeout keeps the
            // repetitions short.
            var comm = new SerialComm(64, port) { AckTimeout = TimeSpan.FromMilliseconds(30) };
            var ackTimeout = new TaskCompletionSource<Packet_t>();
            comm.RegisterAckTimeoutHandler(p => ackTimeout.TrySetResult(p));
            comm.RegisterNackFailHandler(p => ackTimeout.TrySetException(new Exception("NackFail")));
            // The DataSentIntercept handler counts every frame written, including repetitions.
            comm.RegisterDataSentInterceptHandler(frames.Add);
            comm.Start();
            comm.EnqueuePacket(65, new Message_t(1, 0), null, 0);
            Assert.True(ackTimeout.Task.Wait(2000));
            Assert.Equal(1 + comm.MaxSendRepetition, frames.Count);
            // After giving up, the comm has nothing left in flight.
            Assert.True(comm.PortIsIdle);

            // A NACK for every repetition: the NackFail handler.
            var machine = new SerialComm(65, peer);
            machine.Start();
            // Inverting the last byte, the checksum, of every frame from comm makes the started
            // machine answer each attempt with a NACK.
            port.Line = bytes => bytes.Select((b, i) => i == bytes.Length - 1 ? (byte)~b : b).ToArray();
            var nackFail = new TaskCompletionSource<Packet_t>();
            comm.RegisterNackFailHandler(p => nackFail.TrySetResult(p));
            comm.RegisterAckTimeoutHandler(p => nackFail.TrySetException(new Exception("AckTimeout")));
            comm.EnqueuePacket(65, new Message_t(1, 0), null, 0);
            Assert.True(nackFail.Task.Wait(2000));
            // The count is cumulative across both phases, so the second packet was also sent 1 +
            // MaxSendRepetition times.
            Assert.Equal(2 * (1 + comm.MaxSendRepetition), frames.Count);
            comm.Dispose();
            machine.Dispose();
            Assert.False(comm.PortIsOpen);
        }

        [Fact]
        public void NoReplyThenResponseTimeout()
        {
            using var link = new Link();
            // A handler that never replies leaves the request acknowledged but unanswered.
            link.Peer.RegisterPacketReceivedHandler(p => { });
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Assert.False(link.Service.SendAndGetResponse(Command_t.GetStatus_e, 0, null, out _));
            // Acknowledged at once, then the ResponseTimeout (400 ms), before SerialService's 800 ms.
            Assert.InRange(watch.ElapsedMilliseconds, 350, 750);
            // Exactly one data frame: an acknowledged request is not resent while waiting for its
            // response.
            Assert.Single(link.DataFrames());
        }

        [Fact]
        public void LateReplyNotTakenForTheNextAnswer()
        {
            using var link = new Link();
            link.Answer = p =>
            {
                // The first answer comes after the ResponseTimeout.
                if (p.message.command == (byte)Command_t.GetStatus_e)
                    Thread.Sleep(600);
                // Each reply echoes the request's command byte, so a stray GetStatus reply could
                // be told apart from the GetSensorValues answer.
                return new[] { p.message.command };
            };

            Assert.False(link.Service.SendAndGetResponse(Command_t.GetStatus_e, 0, null, out _));
            // The late GetStatus reply arrives while this call waits, and it must not be taken as
            // this call's answer.
            Assert.True(link.Service.SendAndGetResponse(Command_t.GetSensorValues_e, 0, null, out Packet_t answer));
            Assert.Equal(new[] { (byte)Command_t.GetSensorValues_e }, answer.data);
        }

        [Fact]
        public void PayloadLongerThanMaxPacketSizeRefused()
        {
            var comm = new SerialComm(64, new MemoryPort()) { MaxPacketSize = 4 };
            // The check is made against the length argument, not the array: 5 exceeds
            // MaxPacketSize 4 and throws.
            Assert.Throws<ArgumentException>(() => comm.EnqueuePacket(65, new Message_t(1, 0), new byte[5], 5));
            // The same 5-byte array with length 4 is accepted. The comm then stops being idle even
            // though Start was never called.
            comm.EnqueuePacket(65, new Message_t(1, 0), new byte[5], 4);
            Assert.False(comm.PortIsIdle);
        }
    }
}
