/*
 * Checks that HiQNet messages survive a trip to bytes and back: each test builds a message in
 * memory, serializes it with GetBytes, parses it with the byte-array constructor and compares the
 * header fields and payload values. BuildBlockAndLong supplies the one message the theory runs
 * twice, once with a session number and once without. The subscribe, get and unsubscribe payload
 * parsers are fed raw buffers that hold more entries than their count says, to show they stop at
 * the count. The last test splits Direct Inject frames out of one concatenated stream, including a
 * frame whose data holds the escape byte.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;
using HiQNet.DirectInject;
using Xunit;

namespace Tests
{
    public class HiQNetMessageTests
    {
        /// <summary>
        /// Builds a MultiSVSet with three state variables of different types (BLOCK, LONG and a
        /// signed BYTE), so one round trip exercises each encoder and decoder. When session is true
        /// it also turns on the session flag and gives the message a session id.
        /// </summary>
        private static HiQNetMessage BuildBlockAndLong(bool session)
        {
            var payload = new MultiSVSet();
            // The BLOCK is given as hex text, and the round-trip test expects its AsciiValue to
            // read back as "ABC".
            payload.StateVariables.Add(new StateVariable(new UWORD(1), DataTypeEnum.BLOCK) { Value = new BLOCK("414243") });
            payload.StateVariables.Add(new StateVariable(new UWORD(2), DataTypeEnum.LONG) { Value = new LONG(-5) });
            // The cast to sbyte makes the BYTE hold -5, so the round trip checks that the sign
            // survives a one-byte field.
            payload.StateVariables.Add(new StateVariable(new UWORD(3), DataTypeEnum.BYTE) { Value = new BYTE((sbyte)-5) });
            var message = new HiQNetMessage
            {
                SourceAddress = new HiQNetAddress("0001"),
                DestinationAddress = new HiQNetAddress("000203000004"),
                FlagsField = new Flags(new byte[] { 0x00, 0x00 }),
                HopCount = new UBYTE(5),
                SequenceNumber = new UWORD(7),
                Payload = payload
            };
            // The flag and the id are set together, because the header grows by two bytes only
            // when the flag is on and the id is present.
            if (session)
            {
                message.FlagsField.SessionNumber = true;
                message.SessionId = new UWORD(0x0642);
            }
            return message;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MultiSVSetRoundTripsWithItsHeaderAndValues(bool session)
        {
            byte[] bytes = BuildBlockAndLong(session).GetBytes();

            // Byte 1 is the header length: 25 without a session number and 27 with one, the
            // difference being the two-byte session id.
            Assert.Equal(session ? 27 : 25, bytes[1]);
            // Bytes 2 to 5 hold the total message length as a ULONG, and it must match the length
            // of the whole array that GetBytes produced.
            Assert.Equal((uint)bytes.Length, new ULONG(bytes.GetRange(2, 4)).Value);

            var read = new HiQNetMessage(bytes);
            Assert.Equal("000100000000", read.SourceAddress.Value);
            Assert.Equal("000203000004", read.DestinationAddress.Value);
            // The builder never sets MessageId, so the 0x0100 checked here is the value that
            // serialization wrote for a MultiSVSet payload.
            Assert.Equal(0x0100, read.MessageId.Value);
            Assert.Equal(5, read.HopCount.Value);
            Assert.Equal(7, read.SequenceNumber.Value);
            // With the session flag off, the parser leaves SessionId null rather than zero, so the
            // nullable comparison covers both cases.
            Assert.Equal(session ? (ushort?)0x0642 : null, read.SessionId?.Value);

            var svs = ((MultiSVSet)read.Payload).StateVariables;
            // The state variables must come back in the order they were added, since the value
            // checks below index them by position.
            Assert.Equal(new ushort[] { 1, 2, 3 }, svs.Select(sv => sv.StateVariableId.Value));
            Assert.Equal("ABC", svs[0].GetValue<BLOCK>().AsciiValue);
            Assert.Equal(-5, svs[1].GetValue<LONG>().Value);
            Assert.Equal(-5, svs[2].GetValue<BYTE>().Value);
        }

        [Fact]
        public void HelloAndGoodbyeAreParsed()
        {
            // A Hello message with no SequenceNumber set; the parser must still pick the Hello
            // payload by its message type.
            var hello = new HiQNetMessage
            {
                SourceAddress = new HiQNetAddress("0001"),
                DestinationAddress = new HiQNetAddress("0002"),
                FlagsField = new Flags(new byte[] { 0x00, 0x00 }),
                HopCount = new UBYTE(0),
                Payload = new Hello { SessionNumber = new UWORD(0x1234), FlagMask = new UWORD(0x01FF) }
            };
            var read = new HiQNetMessage(hello.GetBytes());
            Assert.Equal(0x1234, Assert.IsType<Hello>(read.Payload).SessionNumber.Value);

            // The same header is reused with a Goodbye payload, so only the payload type changes
            // between the two parses.
            hello.Payload = new Goodbye { NodeAddress = new UWORD(1) };
            Assert.IsType<Goodbye>(new HiQNetMessage(hello.GetBytes()).Payload);
        }

        [Fact]
        public void SubscribeAndGetReadOnlyTheirCount()
        {
            // count 1, but 2 entries' worth of data
            byte[] subscribe = new byte[2 + 32];
            // The first two bytes form the count, and setting byte 1 makes it 1; the parser must
            // ignore the second 16-byte entry that follows.
            subscribe[1] = 1;
            Assert.Single(new MultiSVSubscribe(subscribe).Subscriptions);

            // Count 1 in the first word, then ids 9 and 10; only the id covered by the count, 9,
            // may be returned.
            byte[] get = { 0, 1, 0, 9, 0, 10 };
            Assert.Equal(new ushort[] { 9 }, new MultiSVGet(get).SVsToGet.Select(sv => sv.Value));

            // Only byte 7 is nonzero, giving a count of one; the buffer carries eight more bytes,
            // and exactly one subscription must be read.
            byte[] unsubscribe = new byte[8 + 8];
            unsubscribe[7] = 1;
            Assert.Single(new MultiSVUnSubscribe(unsubscribe).Subscriptions);
        }

        [Fact]
        public void DirectInjectCommandsSplitBackOutOfTheirFrames()
        {
            // The discrete data "26" goes out as decimal 26 and comes back as the hex "0000001a"
            // (0x1A = 26), as the assertions below show.
            var set = new HiQNetDICommand(DICommandType.SetStateVariable, "000102030203", "0002", "26") { DataType = DIDataType.Discrete };
            var subscribe = new HiQNetDICommand(DICommandType.Subscribe, "000102030203", "0003", "00000001") { DataType = DIDataType.Subscribe };
            // The stream holds set, subscribe and set frames back to back, in one buffer, as a
            // single socket read could deliver them.
            byte[] stream = set.GenerateMessage().Concat(subscribe.GenerateMessage()).Concat(set.GenerateMessage()).ToArray();

            // Given the whole buffer and its length, SplitMessages returns one command per reply
            // frame it recognizes.
            var commands = HiQNetUtilities.SplitMessages(stream, stream.Length);

            // The subscribe frame is not a reply: it is skipped and both sets still come through.
            Assert.Equal(2, commands.Count);
            Assert.All(commands, c =>
            {
                // A set frame read back from the device is reported as a StateVariableChange, not
                // as SetStateVariable.
                Assert.Equal(DICommandType.StateVariableChange, c.CommandType);
                Assert.Equal("000102030203", c.HiQNetAddress);
                // The four-digit state variable text "0002" is parsed to the number 2.
                Assert.Equal(2, c.StateVariable);
                // Data always comes back as eight lowercase hex digits, whatever width was sent.
                Assert.Equal("0000001a", c.Data);
            });

            // The escape byte is escaped on the way out too, so a 0x1B in the data comes back whole.
            var body = new List<byte> { (byte)DICommandType.SetStateVariable, 0, 1, 2, 3, 2, 3, 0, 2, 0, 0, 0, 0x1B };
            // The frame is the start byte, the escaped body and the end byte; without escaping,
            // the 0x1B in the data would be taken as an escape marker.
            var frame = new List<byte> { HiQNetDirectInject.StartTransmission };
            frame.AddRange(HiQNetDirectInject.CheckForEscapeCharacters(body));
            frame.Add(HiQNetDirectInject.EndTransmission);
            // The body's layout is command type, six address bytes (0,1,2,3,2,3), state variable
            // 2, and then four data bytes, so the data reads back as "0000001b".
            Assert.Equal("0000001b", Assert.Single(HiQNetDirectInject.SplitMessages(frame.ToArray(), frame.Count)).Data);
        }
    }
}
