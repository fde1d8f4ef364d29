/*
 * Checks the cookie helpers. A CookieContainer maps to a name-to-value dictionary, cookies save to
 * text and restore into a fresh container, and their paths survive the trip. Cookies whose value
 * is "deleted" are dropped both when writing and when reading. A cookie set on a dot-prefixed
 * domain also becomes reachable on the bare host.
 */
using System;
using System.Collections.Generic;
using System.Net;
using TaldaLor.Utils;
using Xunit;

namespace TaldaLor.Tests
{
    public class CookieUtilsTests
    {
        [Fact]
        public void SavesAndRestoresACookieContainer()
        {
            CookieContainer cc = new CookieContainer();
            cc.Add(new Cookie("sid", "abc", "/", "game.test"));
            cc.Add(new Cookie("lang", "en", "/app", "game.test"));

            // The dictionary is keyed by cookie name and holds the cookie value.
            Dictionary<string, object> byName = CookieUtils.ToDict(cc);
            string saved = CookieUtils.ToString(cc);
            CookieContainer restored = new CookieContainer();
            // The restored cookies go into a separate container, so any header it produces comes
            // only from the saved text.
            restored.Add(CookieUtils.FromStringAsCollection(saved));

            Assert.Equal(2, CookieUtils.GetAllCookies(cc).Count);
            Assert.Equal("abc", byName["sid"]);
            // Only "sid" is sent for "/", because "lang" has the path "/app". That shows the path
            // came back from the saved text.
            Assert.Equal("sid=abc", restored.GetCookieHeader(new Uri("http://game.test/")));
            // Find returns null when no cookie has that name, and reading Path would then throw.
            Assert.Equal("/app", CookieUtils.FromStringAsList(saved).Find(c => c.Name == "lang").Path);
        }

        [Fact]
        public void CookiesValuedDeletedAreLeftOut()
        {
            List<Cookie> cookies = new List<Cookie> { new Cookie("a", "deleted", "/", "game.test"), new Cookie("b", "1", "/", "game.test") };
            // A saved entry written by hand whose value is "deleted". The empty result shows such
            // cookies are skipped when reading, too.
            string restoredText = "[{\"domain\":\"game.test\",\"path\":\"/\",\"name\":\"a\",\"value\":\"deleted\"}]";

            // The output holds names in quotes, so this check is on the name "a" and not on a
            // stray letter.
            Assert.DoesNotContain("\"a\"", CookieUtils.ToString(cookies));
            Assert.Contains("\"b\"", CookieUtils.ToString(cookies));
            Assert.Empty(CookieUtils.FromStringAsList(restoredText));
        }

        [Fact]
        public void BugFixCookieDomainMakesDottedDomainsReachable()
        {
            CookieContainer cc = new CookieContainer();
            cc.Add(new Cookie("sid", "abc", "/", ".game.test"));
            CookieContainer both = new CookieContainer();
            both.Add(new Cookie("sid", "abc", "/", ".game.test"));
            // Setting a cookie through the bare-host Uri gives this container its own entry for
            // "game.test" beside the dotted one.
            both.SetCookies(new Uri("http://game.test/"), "own=1");

            CookieUtils.BugFix_CookieDomain(cc);
            CookieUtils.BugFix_CookieDomain(both);

            // The cookie now stands under both ".game.test" and "game.test".
            Assert.Equal(2, CookieUtils.GetAllCookies(cc).Count);
            // A host that already has its own entry keeps its cookies.
            Assert.Contains("own=1", both.GetCookieHeader(new Uri("http://game.test/")));
        }
    }
}
