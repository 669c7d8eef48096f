/*
 * Builds the set of CTI plugins from configuration and wraps them in a new SolveviaCtiClient. The
 * pulse client plugin is always included first; the toast, Exact, Drameria and Realworks plugins
 * follow in that order, each only when its boolean setting is true. The returned client is not
 * started here.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CTI.Core;
using CTI.Core.Configuration;
using CTI.Plugins.Drameria;
using CTI.Plugins.Exact;
using CTI.Plugins.PulseClient;
using CTI.Plugins.Realworks;
using CTI.Plugins.ToastNotification;

namespace CTI.App
{
    public class SolveviaCtiClientInitializer
    {
        public SolveviaCtiClient Initialize(Form form, IConfigurationStore configuration)
        {
            var plugins = new List<ISolveviaCtiPlugin>
            {
                new PulseClientPlugin(configuration.Get<string>("PulseApiUrl"), configuration.Get<string>("PulseCredentials"), configuration.Get<string>("PulseWebSocketUrl"))
            };

            if (configuration.Get<bool>("ToastNotificationEnabled"))
            {
                plugins.Add(new ToastNotificationPlugin());
            }
           
            if (configuration.Get<bool>("ExactIntegrationEnabled"))
            {
                plugins.Add(new ExactPlugin(configuration));
            }
            if (configuration.Get<bool>("DrameriaIntegrationEnabled"))
            {
                plugins.Add(new DrameriaPlugin(configuration));
            }

            if (configuration.Get<bool>("RealworksIntegrationEnabled"))
            {
                plugins.Add(new RealworksPlugin(configuration));
            }

            // MainForm calls Start on the returned client.
            return new SolveviaCtiClient(plugins);
        }
    }
}
