/*
 * Sends four text messages from an opened form, then checks that standard output shows each number
 * with its own text and that four success messages appear.
 */
using System;
using System.Linq;
using Xunit;

namespace MyContact.Tests
{
    public class SmsTests : UiTest
    {
        [Fact]
        public void EachSendReachesTheDeviceWithItsOwnRecipientAndText()
        {
            using (Stdout stdout = new Stdout())
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // Numbers run from "0400 000 001" to "0400 000 004".
                for (int i = 1; i <= 4; i++)
                    MobileUtility.Util.SendSMS("0400 000 00" + i, "text " + i);
                for (int i = 1; i <= 4; i++)
                    Assert.True(stdout.Shows("to 0400 000 00" + i + ": text " + i + "\n"));
                // The count must be exactly four.
                Assert.True(Dialogs.Wait(() => dialogs.Messages.Count(m => m == "SMS message was sent successfully!") == 4));
            }
        }
    }
}
