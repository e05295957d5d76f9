/* Stand-in for the phone's SMS functions, a device that is not here: cemapi.dll's
   SendSMSMessage (entry #48) and sms.dll's SmsOpen, SmsSendMessage and SmsClose, mapped to this
   library by MobileUtility.dll.config. A send writes the recipient and the text to standard
   output and reports success (0). */
#include <stdio.h>

static void print_sms(const char *recipient, const char *text)
{
    printf("SMS stand-in: to %s: %s\n", recipient, text);
    fflush(stdout);
}

int SendSMSMessage(const char *recipient, const char *text, int deliveryReportRequested)
{
    print_sms(recipient, text);
    return 0;
}

int SmsOpen(const char *protocol, int modes, void **handle, void **messageEvent)
{
    *handle = 0;
    return 0;
}

/* The destination buffer holds the number as UTF-16 text from byte 4. */
int SmsSendMessage(void *handle, const unsigned char *smscAddress,
                   const unsigned char *destination, const unsigned char *validityPeriod,
                   const char *data, int dataSize, const unsigned char *providerData,
                   int providerDataSize, int encoding, int options, int *messageId)
{
    char recipient[257];
    int i;
    for (i = 0; i < 256 && destination[4 + 2 * i] != 0; i++)
        recipient[i] = (char)destination[4 + 2 * i];
    recipient[i] = 0;
    print_sms(recipient, data);
    *messageId = 0;
    return 0;
}

int SmsClose(void *handle)
{
    return 0;
}
