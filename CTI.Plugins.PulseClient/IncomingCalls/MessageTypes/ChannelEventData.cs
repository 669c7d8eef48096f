/*
 * Holds the data object of a channel event. Properties are named like the JSON keys, so Newtonsoft
 * matches them without attributes; the dispatcher reads only call_direction, presence_id, call_id
 * and caller_id_number.
 */
using System.Linq;

namespace CTI.Plugins.PulseClient.IncomingCalls.MessageTypes
{
    public class ChannelEventData
    {
        public string to { get; set; }

        public long timestamp { get; set; }

        public string switch_url { get; set; }

        public string switch_uri { get; set; }

        public string switch_nodename { get; set; }

        public string request { get; set; }

        /// <summary>
        /// The dispatcher compares only the part before the first '@' with the configured user's
        /// presence_id.
        /// </summary>
        public string presence_id { get; set; }

        public string other_leg_direction { get; set; }

        public string other_leg_destination_number { get; set; }

        public string other_leg_caller_id_number { get; set; }

        public string other_leg_caller_id_name { get; set; }

        public string other_leg_call_id { get; set; }

        public string media_server { get; set; }

        public string from_uri { get; set; }

        public string from { get; set; }

        public Custom_Sip_Headers custom_sip_headers { get; set; }

        public Custom_Channel_Vars custom_channel_vars { get; set; }

        public string channel_state { get; set; }

        public string channel_name { get; set; }

        /// <summary>
        /// A long, like timestamp, so a missing key deserializes to 0 rather than null.
        /// </summary>
        public long channel_created_time { get; set; }

        public string channel_call_state { get; set; }

        /// <summary>
        /// Copied into IncomingCall.PhoneNumber for calls that pass the dispatcher's checks.
        /// </summary>
        public string caller_id_number { get; set; }

        public string caller_id_name { get; set; }

        public string callee_id_number { get; set; }

        public string callee_id_name { get; set; }

        /// <summary>
        /// Must be "outbound" for the dispatcher to raise a call.
        /// </summary>
        public string call_direction { get; set; }

        /// <summary>
        /// Parsed as a Guid by the dispatcher, which substitutes a random Guid when parsing fails.
        /// </summary>
        public string call_id { get; set; }

        public string msg_id { get; set; }

        public string event_name { get; set; }

        public string event_category { get; set; }

        public string app_version { get; set; }

        public string app_name { get; set; }
        
        /// <summary>
        /// The header names keep underscores, so only JSON keys spelled that way fill them.
        /// </summary>
        public class Custom_Sip_Headers
        {
            public string x_kazoo_invite_format { get; set; }
            public string x_kazoo_aor { get; set; }
            public string x_authorizing_type { get; set; }
        }

        /// <summary>
        /// Account and routing variables of the channel; none are read by the dispatcher.
        /// </summary>
        public class Custom_Channel_Vars
        {
            public string account_id { get; set; }
            public string agent_id { get; set; }
            public string authorizing_id { get; set; }
            public string authorizing_type { get; set; }
            public string bridge_id { get; set; }
            public string call_interaction_id { get; set; }
            public string e164_destination { get; set; }
            public string ecallmgr_node { get; set; }
            public string fetch_id { get; set; }
            public string inception { get; set; }
            /// <summary>
            /// Nullable, so an absent key stays null instead of becoming false.
            /// </summary>
            public bool? global_resource { get; set; }
            public string matched_number { get; set; }
            public string member_call_id { get; set; }
            public string original_number { get; set; }
            public string owner_id { get; set; }
            public string queue_id { get; set; }
            public string realm { get; set; }
            public string reseller_id { get; set; }
            public string resource_type { get; set; }
            public string resource_id { get; set; }
            public string request_id { get; set; }
            public string retain_cid { get; set; }
            public string username { get; set; }
        }
    }
}
