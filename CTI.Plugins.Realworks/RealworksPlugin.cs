/*
 * Reads the Realworks connection settings from the configuration store once, at construction, and
 * passes them to an incoming-call notifier exposed through GetIncomingCallNotifiers.
 */
using CTI.Core;
using CTI.Core.Configuration;
using CTI.Core.IncomingCalls.Notifications;
using log4net;
using System.Collections.Generic;

namespace CTI.Plugins.Realworks
{
    public class RealworksPlugin : BaseSolveviaCtiPlugin
    {
        private readonly IConfigurationStore _configurationStore;
        private readonly string _realworksUrl;
        private readonly string _serverId;
        private readonly string _ownerId;
        private readonly string _authKey;
        private readonly string _internalNumber;
        /// <summary>
        /// Read as an int, unlike the other settings, which are read as strings.
        /// </summary>
        private readonly int _realworksNumberFormat;

        private readonly ILog _logger = LogManager.GetLogger(typeof(RealworksPlugin));

        /// <summary>
        /// The settings are copied into readonly fields, so later changes in the store do not reach
        /// these values.
        /// </summary>
        public RealworksPlugin(IConfigurationStore configurationStore)
        {
            _configurationStore = configurationStore;
            _realworksUrl = configurationStore.Get<string>("RealworksUrl");
            _ownerId = configurationStore.Get<string>("RealworksOwnerId");
            _serverId = configurationStore.Get<string>("RealworksServerId");
            _authKey = configurationStore.Get<string>("RealworksAuthkey");
            _realworksNumberFormat = configurationStore.Get<int>("RealworksNumberFormat");
            _internalNumber = configurationStore.Get<string>("RealworksInternalNumber");
        }



        /// <summary>
        /// Each call builds a new notifier from the cached settings and returns it as a one-element
        /// array.
        /// </summary>
        public override IEnumerable<IIncomingCallNotifier> GetIncomingCallNotifiers()
        {
            return new IIncomingCallNotifier[]
            {
                new IncomingCallNotifier(_ownerId, _serverId, _authKey,  _realworksNumberFormat, _internalNumber, _realworksUrl)             
            };
        }
    }
}
