// Stand-in for the phone's dialler (Microsoft.WindowsMobile.Telephony), a device that is not
// here: Talk writes the number it is asked to dial to standard output.
using System;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string phoneNumber)
        {
            Console.WriteLine("Phone stand-in: dialling " + phoneNumber);
        }
    }
}
