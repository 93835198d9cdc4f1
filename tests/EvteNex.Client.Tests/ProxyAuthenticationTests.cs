using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session.Impl;
using Xunit;

namespace EvteNex.Client.Tests
{
    public class ProxyAuthenticationTests
    {
        [Fact]
        public void BasicAnswersTheChallengeWithTheEncodedCredentials()
        {
            var authentication = new ProxyAuthenticationFactory().Basic("a", "b");

            var response = authentication.CreateHandler(null).GetResponse(new Dictionary<string, string>());

            Assert.Equal("Basic YTpi", response["Proxy-Authorization"]);
            Assert.Equal(authentication, new ProxyAuthenticationFactory().Basic("a", "b"));
            Assert.NotEqual(authentication, new ProxyAuthenticationFactory().Basic("a", "c"));
        }
    }
}
