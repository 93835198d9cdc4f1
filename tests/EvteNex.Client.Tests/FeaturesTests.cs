/*
 * Checks that notification types convert to bytes and back for 0 to 3, and that byte 4 is refused.
 */
using System;
using EvteNex.ClientInterface.Topics.Notifications;
using Xunit;

namespace EvteNex.Client.Tests
{
    public class FeaturesTests
    {
        [Fact]
        public void NotificationTypeBytesRoundTripAndAnUnknownByteIsRejected()
        {
            for (byte b = 0; b <= 3; b++)
            {
                Assert.Equal(b, NotificationTypeConverter.FromByte(b).ToByte());
            }

            Assert.Throws<ArgumentException>(() => NotificationTypeConverter.FromByte(4));
        }
    }
}
