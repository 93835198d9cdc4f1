using System;
using EvteNex.ClientInterface.TimeSeries.Query;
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

        [Fact]
        public void PointTypeBytesAboveThePreviousTimeBoundAreRejected()
        {
            Assert.Equal(PointType.ABSOLUTE_START, PointTypeConverter.FromByte(0));
            Assert.Equal(PointType.PREVIOUS_TIME, PointTypeConverter.FromByte(8));
            Assert.Throws<ArgumentException>(() => PointTypeConverter.FromByte(9));
        }
    }
}
