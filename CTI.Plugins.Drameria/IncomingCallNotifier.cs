/*
 * Reports an incoming call by starting an external program with one quoted argument. The argument
 * is the configured action prefix followed by the caller's number, either as received or turned
 * into a national number with a leading zero by libphonenumber. Errors while starting the process
 * are logged, not thrown. A number that libphonenumber cannot parse throws before that point and
 * reaches the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using CTI.Core.IncomingCalls;
using CTI.Core.IncomingCalls.Notifications;
using log4net;
using PhoneNumbers;

namespace CTI.Plugins.Drameria
{
    internal class IncomingCallNotifier : IIncomingCallNotifier
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(IncomingCallNotifier));
        private readonly FileInfo _drameriaClient;
        private readonly string _drameriaAction;
        private readonly int _drameriaNumberFormat;

        /// <summary>
        /// Overwritten on every call.
        /// </summary>
        private IncomingCall _lastIncomingCall;

        public IncomingCallNotifier(FileInfo drameriaClient, string drameriaAction, int drameriaNumberFormat)
        {
            _drameriaClient = drameriaClient;
            _drameriaAction = drameriaAction;
            _drameriaNumberFormat = drameriaNumberFormat;
            _logger.Debug("format: " + drameriaNumberFormat);
        }

        public event EventHandler<IncomingCallActionEventArgs> RequestAction;

        public void NotifyOfIncomingCall(IncomingCall incomingCall)
        {
            _lastIncomingCall = incomingCall;
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();

            var phone = "";
            // Format 1 example: "+31201234567" parsed with default region NL has NationalNumber
            // 201234567. That is a number with no leading zero, so "0" is put back, and action "A"
            // gives "A0201234567".
            if (_drameriaNumberFormat == 1)
            {
                var phoneNumber = phoneNumberUtil.Parse(incomingCall.PhoneNumber, "NL");
                phone = _drameriaAction + "0" + phoneNumber.NationalNumber;
            }
            else if (_drameriaNumberFormat == 0)
            {
                // Format 0 passes the number exactly as the dispatcher supplied it.
                phone = _drameriaAction + _lastIncomingCall.PhoneNumber;
            }
            else
            {
                // Any other format value sends only the action followed by "0".
                phone = _drameriaAction + "0";
                _logger.Error("Configuration has bad numberformat.");
            }

            _logger.Debug(phone);
            try
            {
                var proc = new Process();
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                proc.StartInfo.FileName = _drameriaClient.FullName;
                // Quotes and backslashes are removed so the number stays a single quoted argument.
                proc.StartInfo.Arguments = "\"" + phone.Replace("\"", "").Replace("\\", "") + "\"";
                proc.StartInfo.RedirectStandardError = false;
                proc.StartInfo.RedirectStandardOutput = false;

                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;

                // Dispose right after Start releases this handle without waiting for the program
                // to exit.
                proc.Start();
                proc.Dispose();
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Could not start DrameRia Client GUI. Error: " + ex.Message);
            }
        }
    }
}
