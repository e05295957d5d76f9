using System;
using Xunit;

namespace MyContact.Tests
{
    public class SmsTests : UiTest
    {
        [Fact]
        public void EachSendReachesTheDeviceWithItsOwnRecipientAndText()
        {
            using (Stdout stdout = new Stdout())
            {
                for (int i = 1; i <= 4; i++)
                    MobileUtility.Util.SendSMS("0400 000 00" + i, "text " + i);
                for (int i = 1; i <= 4; i++)
                    Assert.True(stdout.Shows("to 0400 000 00" + i + ": text " + i + "\n"));
            }
        }
    }
}
