/*
 * Reads the Drameria client path, action prefix and number format from the configuration store
 * once, at construction. It then hands those fixed values to each incoming-call notifier it
 * creates.
 */
using System.Collections.Generic;
using System.IO;
using CTI.Core;
using CTI.Core.Configuration;
using CTI.Core.IncomingCalls.Notifications;
using log4net;

namespace CTI.Plugins.Drameria
{
    public class DrameriaPlugin : BaseSolveviaCtiPlugin
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(DrameriaPlugin));
        private readonly IConfigurationStore _configurationStore;
        private readonly FileInfo _drameriaClient;
        private readonly string _drameriaAction;
        private readonly int _drameriaNumberFormat;

        public DrameriaPlugin(IConfigurationStore configurationStore)
        {
            _configurationStore = configurationStore;
            _drameriaClient = new FileInfo(_configurationStore.Get<string>("DrameriaClientGuiLocation"));

            // A DrameriaAction of 0 selects "nottel:" and 1 selects "pertel:". Any other value
            // only logs a debug line and leaves _drameriaAction null, and that null is passed on
            // to the notifier.
            if (_configurationStore.Get<int>("DrameriaAction") == 0)
            {
                _drameriaAction = "nottel:";
            }
            else if (_configurationStore.Get<int>("DrameriaAction") == 1)
            {
                _drameriaAction = "pertel:";
            }
            else
            {
                _logger.Debug("could not get action:  " + _configurationStore.Get<int>("DrameriaAction"));
            }

            _drameriaNumberFormat = configurationStore.Get<int>("DrameriaNumberFormat");
            _logger.Debug("format:" + _drameriaNumberFormat + " | " + _drameriaAction);
        }

        public override IEnumerable<IIncomingCallNotifier> GetIncomingCallNotifiers()
        {
            // Each call builds one new notifier from the values captured in the constructor, so
            // configuration changes after construction are not picked up.
            return new IIncomingCallNotifier[] { new IncomingCallNotifier(_drameriaClient, _drameriaAction, _drameriaNumberFormat) };
        }
    }
}
