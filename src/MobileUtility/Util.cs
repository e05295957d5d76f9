using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Data;

namespace MobileUtility
{
  /// <summary>
  /// Helpers for sending text messages.
  /// </summary>
  public class Util
  {
    /// <summary>
    /// The Win32 API function.
    /// </summary>
    [DllImport("cemapi.dll", EntryPoint = "#48", SetLastError=true)]
    private static extern int SendSMSMessage(string RecipientAddress,string
    MessageText,bool DeliveryReportRequested);

    [DllImport("sms.dll")]
    private static extern Int32 SmsSendMessage(IntPtr smshHandle,
 Byte[] psmsaSMSCAddress, Byte[] psmsaDestinationAddress, Byte[]
 pstValidityPeriod, string pbData, Int32 dwDataSize, Byte[]
 pbProviderSpecificData, Int32 dwProviderSpecificDataSize, Int32
 smsdeDataEncoding, Int32 dwOptions, out Int32 psmsmidMessageID);

    [DllImport("sms.dll")]
    private static extern Int32 SmsOpen(String ptsMessageProtocol, Int32
 dwMessageModes, out IntPtr psmshHandle, ref IntPtr
 phMessageAvailableEvent);

    [DllImport("sms.dll")]
    private static extern Int32 SmsClose(IntPtr smshHandle);

    
    /// <summary>
    /// A variable to store the result of the send.
    /// </summary>
    public static bool sendResult;

    /// <summary>
    /// Sends through the SMS API used before the newer MAPI send; returns true only if opening and
    /// sending both report 0.
    /// </summary>
    private static bool SendMessage_WM2k3(string destination, string message)
    {
      IntPtr hSms = IntPtr.Zero;
      IntPtr hEvent = IntPtr.Zero;
      if (SmsOpen("Microsoft Text SMS Protocol", 2, out hSms, ref hEvent) == 0)
      {

        // Byte 0 of the address buffer holds the address type, 1 for an international number with
        // a leading '+'; the number follows at byte 4 as Unicode text.
        Byte[] psmsaDestinationAddress = new Byte[516];
        if (destination.StartsWith("+"))
        {
          BitConverter.GetBytes(1).CopyTo(psmsaDestinationAddress, 0);
        }
        
        System.Text.Encoding.Unicode.GetBytes(destination).CopyTo(psmsaDestinationAddress, 4);
        
        Int32 dwPSMSize = 164;
        Byte[] psmspOptions = new Byte[dwPSMSize];
        // Options buffer of 164 bytes with the int at offset 4 set to 1.
        BitConverter.GetBytes(1).CopyTo(psmspOptions, 4);

        Int32 psmsmidMessageID;
        Int32 sendStatus = SmsSendMessage(hSms, null, psmsaDestinationAddress, null, message,
 message.Length * 2, psmspOptions, dwPSMSize, 0, 0, out psmsmidMessageID);
        // The handle is closed whether or not the send succeeded.
        SmsClose(hSms);
        if (sendStatus == 0)
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// A private thread to send SMS message.
    /// </summary>
    private static Thread m_SendSMSThread;

    /// <summary>
    /// A private method invokes the Win32 API function to send SMS message to specified number.
    /// </summary>
    /// <param name="message">The recipient phone number and the SMS message, in a string[2].</param>
    private static void SendSMS(object message)
    {
      string sRecipientPhone = ((string[])message)[0];
      string sSMSContent = ((string[])message)[1];
      bool bSent;

      // A major OS version under 5 takes the older SMS API path.
      if (Environment.OSVersion.Version.Major < 5)
      {
        // If this is a WM2003 device
        bSent = SendMessage_WM2k3(sRecipientPhone, sSMSContent);
      }
      else
      {
        // A result of 0 counts as sent.
        bSent = (SendSMSMessage(sRecipientPhone, sSMSContent, false) == 0);
      }

      // The message box is shown on the thread of the program's first form, and this thread waits
      // until it is closed: Mono's drawing library crashes when two threads draw at once.
      MethodInvoker showResult = delegate
      {
        if (bSent)
        {
          MessageBox.Show("SMS message was sent successfully!", "SMS",
              MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }
        else
        {
          MessageBox.Show("Error when sending SMS message", "Error",
              MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }
      };
      if (Application.OpenForms.Count > 0)
        Application.OpenForms[0].Invoke(showResult);
      else
        showResult();
      // Set only after the message box is dismissed, so a caller reading it earlier sees the
      // previous result.
      sendResult = bSent;
    }

    /// <summary>
    /// A public method to invoke SendSMS method.
    /// It will launch a thread that sends the message and informs the user
    /// whether the sending process has completed successfully.
    /// </summary>
    /// <param name="recipient">A string storing recipient phone number</param>
    /// <param name="sContent">A string storing SMS message.</param>
    public static void SendSMS(string recipient, string sContent)
    {
      // Sent on a new thread so the caller does not wait on the send; the thread is handed its own
      // recipient and text.
      m_SendSMSThread = new Thread(new ParameterizedThreadStart(SendSMS));
      m_SendSMSThread.Start(new string[] { recipient, sContent });
    }

   
  }
}
