/*
 * Checks two coders against one fixed key. DataCoder round-trips text and can give the same bytes
 * as Base64 or as uppercase hex. The Fips variant's JSON output matches DataCoder's exactly.
 */
using System;
using Newtonsoft.Json.Linq;
using SsoManagerUserControl;
using Xunit;

namespace Tests.SsoManagerUserControl
{
    public class DataCoderTests
    {
        private const string Key = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

        [Fact]
        public void CoderAndDecoderRoundTrip()
        {
            string coded = DataCoder.Coder("user@example.com", Key);

            Assert.NotEqual("user@example.com", coded);
            Assert.Equal("user@example.com", DataCoder.Decoder(coded, Key));
        }

        [Fact]
        public void HexOutputHoldsTheSameCipherBytesAsBase64()
        {
            string base64 = DataCoder.Coder("ticket", Key);
            string hex = DataCoder.Coder("ticket", Key, false);

            // Turning both forms back into bytes shows they differ only in text encoding.
            Assert.Equal(Convert.FromBase64String(base64), Convert.FromHexString(hex));
            Assert.Equal(hex.ToUpperInvariant(), hex);
        }

        [Fact]
        public void BlankInputGivesEmptyFromDataCoderAndNullFromFipsVariant()
        {
            // Whitespace-only input counts as blank for DataCoder. The Fips variant gives null
            // instead of an empty string.
            Assert.Equal(string.Empty, DataCoder.Coder("  ", Key));
            Assert.Null(DataCoderFipsNotCompatible.Coder(string.Empty, Key));
            Assert.Null(DataCoderFipsNotCompatible.DecoderArray(null, Key));
        }

        [Fact]
        public void FipsVariantRoundTripsJsonAndReadsDataCoderOutput()
        {
            var obj = new JObject { ["CusId"] = "42", ["Region"] = "WW" };

            string coded = DataCoderFipsNotCompatible.SerializeJObject(obj, Key);

            Assert.True(JToken.DeepEquals(obj, DataCoderFipsNotCompatible.DeserializeJObject(coded, Key)));
            // The two calls return equal strings, so the same key and input give the same
            // ciphertext here.
            Assert.Equal(coded, DataCoder.SerializeJObject(obj, Key));
        }
    }
}
