/*
 * Round-trips the TLV entries of Common.Utils, TlvNumber, TlvLabel, TlvQrCode, TlvButton and
 * TlvUtil, through ToArray and FromArray, and builds and reparses an ApiCustomScreen. The tests
 * check the width of encoded numbers and that unset nullable fields come back null. They also
 * check how a truncated buffer, a single trailing byte, or an entry of unknown type is handled.
 */
using System.Linq;
using Common.Utils;
using ValbeNia.DataObject;
using Xunit;

namespace ValbeNia.Tests
{
    /// <summary>
    /// The TLV entries of Common.Utils and the custom screen built from them.
    /// </summary>
    public class UtilsTests
    {
        [Fact]
        public void NumberLengths()
        {
            // Length 1 still writes two bytes and reads back through the 2-byte branch.
            Assert.Equal(new byte[] { 0xC8, 0x00 }, new TlvNumber(200, 1).ToArray());
            Assert.Equal(200, TlvNumber.FromArray(new TlvNumber(200, 1).ToArray()).value);
            // A 2-byte encoding keeps the sign: -2 reads back as -2.
            Assert.Equal(-2, TlvNumber.FromArray(new TlvNumber(-2, 2).ToArray()).value);
            // Without a length, -70000, which needs more than two bytes, still round-trips.
            Assert.Equal(-70000, TlvNumber.FromArray(new TlvNumber(-70000).ToArray()).value);
            // A null number writes no bytes at all.
            Assert.Empty(new TlvNumber(null).ToArray());
            // A 3-byte buffer gives a null value rather than a number.
            Assert.Null(TlvNumber.FromArray(new byte[3]).value);
        }

        [Fact]
        public void LabelAndQrCodeRoundTripWithNullFields()
        {
            // The edge values are the largest ushort for width, 250 for the byte fontSize, and a
            // uint foreColor with its top bit set.
            var label = TlvLabel.FromArray(new TlvLabel { text = "Price", width = 65535, posY = 3, fontSize = 250, foreColor = 0xFF00FF00 }.ToArray());
            // Unset fields come back null, except backgroundImage, which reads back as an empty
            // string.
            Assert.Equal(("Price", (ushort?)65535, (ushort?)null, (ushort?)3, (byte?)250, (byte?)null, 0xFF00FF00, (uint?)null, ""), (label.text, label.width, label.height, label.posY, label.fontSize, label.fontStyle, label.foreColor.Value, label.backColor, label.backgroundImage));

            var qrCode = TlvQrCode.FromArray(new TlvQrCode { content = "pay", height = 300 }.ToArray());
            Assert.Equal(("pay", (ushort?)null, (ushort?)300, (ushort?)null), (qrCode.content, qrCode.width, qrCode.height, qrCode.posX));
        }

        [Fact]
        public void ButtonWithItsLabels()
        {
            var button = TlvButton.FromArray(new TlvButton { buttonId = 12, label = new TlvLabel { text = "Go" }, labelPressed = new TlvLabel { text = "Going" } }.ToArray());
            Assert.Equal(((byte?)12, "Go", "Going"), (button.buttonId, button.label.text, button.labelPressed.text));

            var pressedOnly = TlvButton.FromArray(new TlvButton { labelPressed = new TlvLabel { text = "Going" } }.ToArray());
            // With only labelPressed set, the missing buttonId and label come back null and
            // labelPressed is still found.
            Assert.Equal(((byte?)null, null, "Going"), (pressedOnly.buttonId, pressedOnly.label, pressedOnly.labelPressed.text));
        }

        [Fact]
        public void TruncatedBufferKeepsTheEntriesBeforeIt()
        {
            var written = new TlvUtil();
            written.AddText("one");
            written.AddNumber(2);
            byte[] data = written.ToArray();

            var read = new TlvUtil();
            // Dropping the last byte cuts the number entry short. FromArray returns false but
            // keeps the complete text entry before it.
            Assert.False(read.FromArray(data.Take(data.Length - 1).ToArray()));
            Assert.Equal(1, read.Count);
            Assert.Equal("one", read.GetText(0));
            // GetNumber(0) is null because entry 0 is text, and Get finds no Number_e entry.
            Assert.Null(read.GetNumber(0));
            Assert.Null(read.Get(TlvType_t.Number_e));

            // A single trailing byte is no entry.
            var whole = new TlvUtil();
            Assert.True(whole.FromArray(data.Append((byte)0x33).ToArray()));
            // The number is entry 1, after the text entry, and reads back as 2.
            Assert.Equal(2, whole.GetNumber(1));
        }

        [Fact]
        public void CustomScreenEntries()
        {
            var screen = new ApiCustomScreen();
            screen.AddLabel(new TlvLabel { text = "Hello", posX = 5 });
            screen.AddQrCode(new TlvQrCode { content = "code" });
            screen.AddButton(new TlvButton { buttonId = 1, label = new TlvLabel { text = "OK" } });
            screen.AddBackGroundImage("back.png");
            // An entry of unknown type (0x7E) is dropped.
            byte[] data = screen.ToArrayApi().Concat(new byte[] { 0x7E, 2, 0xAA, 0xBB }).ToArray();

            var read = ApiCustomScreen.CreateFromArrayApi(data).elementList;
            // Four elements means the unknown entry was skipped without ending the parse. The
            // elements keep the order in which they were added.
            Assert.Equal(4, read.Count);
            Assert.Equal(("Hello", (ushort?)5), (((TlvLabel)read[0]).text, ((TlvLabel)read[0]).posX));
            Assert.Equal("code", ((TlvQrCode)read[1]).content);
            Assert.Equal(((byte?)1, "OK"), (((TlvButton)read[2]).buttonId, ((TlvButton)read[2]).label.text));
            // The background image reads back as a TlvText element.
            Assert.Equal("back.png", ((TlvText)read[3]).value);
        }
    }
}
