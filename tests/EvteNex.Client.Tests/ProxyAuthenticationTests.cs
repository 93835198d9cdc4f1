/*
 * Checks that Basic proxy authentication answers a challenge with a Proxy-Authorization header and
 * that instances compare equal by their credentials.
 */
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Factories;
using Xunit;

namespace EvteNex.Client.Tests
{
    public class ProxyAuthenticationTests
    {
        [Fact]
        public void BasicAnswersTheChallengeWithTheEncodedCredentials()
        {
            var authentication = Diffusion.ProxyAuthentication.Basic("a", "b");

            // The handler gets null and an empty challenge, so the header depends only on the
            // credentials.
            var response = authentication.CreateHandler(null).GetResponse(new Dictionary<string, string>());

            Assert.Equal("Basic YTpi", response["Proxy-Authorization"]);
            Assert.Equal(authentication, Diffusion.ProxyAuthentication.Basic("a", "b"));
            Assert.NotEqual(authentication, Diffusion.ProxyAuthentication.Basic("a", "c"));
        }
    }
}
