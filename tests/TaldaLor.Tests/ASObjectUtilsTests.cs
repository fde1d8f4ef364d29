/*
 * Exercises ASObjectUtils, which reads typed values out of FluorineFx payload objects and arrays,
 * builds them from flat key/value lists and merges them. Each test builds its input with EasyAso,
 * EasyAsa or EasyJso. The tests then check the readers' conversions from text and from other
 * number types, their fallbacks for missing keys, bad values and a null payload, and how lists of
 * enums, wrapped ints, high/low longs and points are produced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FluorineFx;
using FluorineFx.Json;
using TaldaLor.Utils;
using Xunit;

namespace TaldaLor.Tests
{
    public class ASObjectUtilsTests
    {
        /// <summary>
        /// Gives ToList an enum target whose items can be matched both by name and by number.
        /// </summary>
        private enum Color
        {
            Red = 1,
            Blue = 2
        }

        [Fact]
        public void ReadsTypedValuesOutOfAPayload()
        {
            ASObject inner = ASObjectUtils.EasyAso("id", 7);
            // Numbers, the boolean and the count are stored as text on purpose, so each reader has
            // to convert them rather than just cast them.
            ASObject payload = ASObjectUtils.EasyAso(
                "name", "hero", "level", "12", "gold", 5000000000L, "rate", "1.5", "price", 2.25,
                "vip", "true", "born", new DateTime(2020, 1, 2), "count", "4",
                "items", new object[] { inner }, "result", inner,
                "jso", new JavaScriptObject(), "jsa", new JavaScriptArray(), "asa", new ASArray());

            Assert.Equal("hero", ASObjectUtils.s(payload, "name"));
            Assert.Equal(12, ASObjectUtils.i(payload, "level"));
            // 5000000000 is above Int32's range, so this passes only if the long reader does not
            // narrow the value through int.
            Assert.Equal(5000000000L, ASObjectUtils.l(payload, "gold"));
            Assert.Equal(1.5, ASObjectUtils.d(payload, "rate"));
            Assert.Equal(2.25m, ASObjectUtils.D(payload, "price"));
            Assert.True(ASObjectUtils.b(payload, "vip"));
            Assert.Equal(new DateTime(2020, 1, 2), ASObjectUtils.dt(payload, "born"));
            Assert.Equal(4u, ASObjectUtils.GetUInt(payload, "count"));
            // The items array and both readers hand back the very same inner instance rather than
            // a copy.
            Assert.Same(inner, ASObjectUtils.GetObjects(payload, "items")[0]);
            Assert.Same(inner, ASObjectUtils.GetASObjects(payload, "items")[0]);
            Assert.Same(inner, ASObjectUtils.GetResult(payload));
            Assert.Equal("hero", ASObjectUtils.Get<string>(payload, "name"));
            Assert.Same(inner, ASObjectUtils.GetObject(payload, "result"));
            Assert.NotNull(ASObjectUtils.GetJavaScriptObject(payload, "jso"));
            Assert.NotNull(ASObjectUtils.GetJavaScriptArray(payload, "jsa"));
            Assert.NotNull(ASObjectUtils.GetASArray(payload, "asa"));
        }

        [Fact]
        public void MissingKeysAndBadValuesGiveTheDefaults()
        {
            ASObject payload = ASObjectUtils.EasyAso("bad", "abc");

            Assert.Equal(string.Empty, ASObjectUtils.GetString(payload, "none"));
            Assert.Equal(0, ASObjectUtils.GetInt(payload, "none"));
            // "abc" cannot be parsed, so GetInt with no default gives 0, and with a default of 9
            // it gives 9.
            Assert.Equal(0, ASObjectUtils.GetInt(payload, "bad"));
            Assert.Equal(9, ASObjectUtils.GetInt(payload, "none", 9));
            Assert.Equal(9, ASObjectUtils.GetInt(payload, "bad", 9));
            // A null payload also falls back to the default instead of throwing.
            Assert.Equal(9, ASObjectUtils.GetInt(null, "none", 9));
            // GetLong's default covers only a missing key: a bad value gets the converter's 0.
            Assert.Equal(9L, ASObjectUtils.GetLong(payload, "none", 9L));
            Assert.Equal(0L, ASObjectUtils.GetLong(payload, "bad", 9L));
            // The value under "bad" is a string, not an object, so GetASObject gives null.
            Assert.Null(ASObjectUtils.GetASObject(payload, "bad"));
        }

        [Fact]
        public void GetBinLongJoinsHighAndLow()
        {
            ASObject payload = ASObjectUtils.EasyAso("id", ASObjectUtils.EasyAso("high", 1, "low", 5), "flat", 5);

            // High and low combine as 1 × 4294967296 + 5 = 4294967301.
            Assert.Equal(4294967301L, ASObjectUtils.GetBinLong(payload, "id"));
            // A plain int with no high and low parts gives 0.
            Assert.Equal(0L, ASObjectUtils.GetBinLong(payload, "flat"));
        }

        [Fact]
        public void GetASObjectWrapsAPlainDictionary()
        {
            Dictionary<string, object> plain = new Dictionary<string, object> { { "a", 1 } };
            ASObject payload = ASObjectUtils.EasyAso("plain", plain);

            ASObject wrapped = ASObjectUtils.GetASObject(payload, "plain");

            // The plain dictionary is wrapped in a new ASObject that holds the same entries.
            Assert.NotSame(plain, wrapped);
            Assert.Equal(1, wrapped["a"]);
        }

        [Fact]
        public void TurnsPayloadArraysIntoTypedLists()
        {
            JavaScriptArray jsa = new JavaScriptArray { "a", 1, "b" };
            ASArray asa = ASObjectUtils.EasyAsa("3", 4L, 5.0);

            // Only the strings survive ToList<string>: the 1 between them is dropped, not
            // converted.
            Assert.Equal(new List<string> { "a", "b" }, ASObjectUtils.ToList<string>(jsa));
            // The text "3", the long 4 and the double 5.0 all convert to ints.
            Assert.Equal(new List<int> { 3, 4, 5 }, ASObjectUtils.ToIntList(asa));
            Assert.Equal(new List<long> { 3, 4, 5 }, ASObjectUtils.ToLongList(asa));
            Assert.Equal(new List<int> { 3, 4, 5 }, ASObjectUtils.ToList<int>(asa));
            Assert.Equal(4L, ASObjectUtils.Find<long>(asa, v => v > 3));
            Assert.True(ASObjectUtils.Exists<double>(asa, v => v == 5.0));
            // Exists<int> is false even with an always-true test, while ToList<int> converts these
            // same items. Exists therefore does not convert: none of a string, a long and a double
            // counts as an int, although the double 5.0 matches for Exists<double>.
            Assert.False(ASObjectUtils.Exists<int>(asa, v => true));
        }

        [Fact]
        public void ToListConvertsEnumsWrappedIntsHighLowLongsAndPoints()
        {
            // "blue" matches Blue although its case differs, and 1 maps to Red by number, so the
            // list comes back as Blue, Red.
            Assert.Equal(new List<Color> { Color.Blue, Color.Red },
                ASObjectUtils.ToList<Color>(ASObjectUtils.EasyAsa("blue", 1)));
            Assert.Equal(new List<int> { 6 },
                ASObjectUtils.ToList<int>(ASObjectUtils.EasyAsa(ASObjectUtils.EasyAso("value", "6"))));
            // 2 × 4294967296 + 3 = 8589934595.
            Assert.Equal(new List<long> { 8589934595L },
                ASObjectUtils.ToList<long>(ASObjectUtils.EasyAsa(ASObjectUtils.EasyAso("high", 2, "low", 3))));
            Assert.Equal(new List<Point> { new Point(3, 4) },
                ASObjectUtils.ToList<Point>(ASObjectUtils.EasyAsa(ASObjectUtils.EasyAso("x", 3, "y", 4))));
        }

        [Fact]
        public void BuildsAndMergesPayloadObjects()
        {
            // The trailing "odd" has no value to pair with, so it is dropped and ToArray gives
            // back only a, 1, b, 2.
            JavaScriptObject jso = ASObjectUtils.EasyJso("a", 1, "b", 2, "odd");
            // On the shared key "b", the first object's 2 wins over the second's 3, while "c" is
            // added from the second.
            JavaScriptObject merged = ASObjectUtils.Merge(jso, ASObjectUtils.EasyJso("b", 3, "c", 4));
            ASObject dest = ASObjectUtils.EasyAso("a", 0);

            // Without the third argument, AddTo replaces dest's "a" 0 with 1 and adds b and c,
            // leaving three keys.
            ASObjectUtils.AddTo(merged, dest);

            Assert.Equal(new object[] { "a", 1, "b", 2 }, ASObjectUtils.ToArray(jso));
            Assert.Equal(2, merged["b"]);
            Assert.Equal(4, merged["c"]);
            Assert.Equal(1, dest["a"]);
            Assert.Equal(3, dest.Count);
        }

        [Fact]
        public void AddToWithoutReplaceKeepsExistingKeys()
        {
            ASObject dest = ASObjectUtils.EasyAso("a", 0);

            ASObjectUtils.AddTo(ASObjectUtils.EasyAso("a", 1, "b", 2), dest, false);

            Assert.Equal(0, dest["a"]);
            Assert.Equal(2, dest["b"]);
        }
    }
}
