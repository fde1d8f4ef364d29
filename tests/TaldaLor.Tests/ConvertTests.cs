/*
 * Checks the text and byte conversion helpers. Booleans and dates parse from text or give back the
 * default passed in. Byte arrays go to Base64 text and back. Whole byte arrays are read back from
 * three kinds of stream: one built by the helper, one that can't seek, and one whose position
 * stands at its end.
 */
using System;
using System.IO;
using TaldaLor.Utils;
using Xunit;

namespace TaldaLor.Tests
{
    public class ConvertTests
    {
        [Fact]
        public void ConvertsTextToBoolAndDates()
        {
            DateTime fallback = new DateTime(2000, 1, 1);

            Assert.True(ConvertUtils.AttemptConvertBoolean(" True ", false));
            // With a default of true, the result stays true whichever way "1" is read.
            Assert.True(ConvertUtils.AttemptConvertBoolean("1", true));
            // The nullable variant gives null for text it does not take as a boolean, such as
            // "yes".
            Assert.Null(ConvertUtils.ConvertNullableBoolean("yes"));
            Assert.Equal(new DateTime(2021, 3, 4), ConvertUtils.AttemptConvertDateTime("2021-03-04", "yyyy-MM-dd", fallback));
            // The text does not match the exact "yyyy-MM-dd" format, so the call returns the
            // fallback date.
            Assert.Equal(fallback, ConvertUtils.AttemptConvertDateTime("04/03/2021", "yyyy-MM-dd", fallback));
        }

        [Fact]
        public void Base64AndStreamsRoundTrip()
        {
            byte[] bytes = { 0, 1, 2, 250 };

            string text = ByteArrayUtils.byteArrToStr(bytes);

            // The four bytes are standard Base64, eight characters in all, ending in two padding
            // signs.
            Assert.Equal("AAEC+g==", text);
            Assert.Equal(bytes, ByteArrayUtils.strToByteArr(text).ToArray());
            Assert.Equal(bytes, ByteArrayUtils.StreamToBytes(ByteArrayUtils.BytesToStream(bytes)));
            // The inner stream reports CanSeek false, so the helper must read it without seeking.
            Assert.Equal(bytes, ByteArrayUtils.StreamToBytes(new BufferedStream(new NonSeekable(bytes))));

            // A stream just written to stands at its end.
            MemoryStream written = new MemoryStream();
            written.Write(bytes, 0, bytes.Length);
            // All four bytes are expected, so the result must hold the whole stream and not only
            // what follows the current position.
            Assert.Equal(bytes, ByteArrayUtils.StreamToBytes(written));
        }

        /// <summary>
        /// A MemoryStream that holds the given bytes but reports that it cannot seek.
        /// </summary>
        private class NonSeekable : MemoryStream
        {
            public NonSeekable(byte[] bytes)
                : base(bytes)
            {
            }

            public override bool CanSeek
            {
                get { return false; }
            }
        }
    }
}
