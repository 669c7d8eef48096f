/*
 * Declares the same nested type shapes as QDResponse under its own names, so values of one cannot
 * be assigned to the other without copying. Rootobject is the envelope with status, request id,
 * auth token and timestamp. Its Data lists an application, endpoints, a timeout and outbound
 * caller and callee ids. The outer class is internal, limiting the nested public types to this
 * assembly.
 */
using System;

namespace CTI.Plugins.PulseClient.OutgoingCalls
{
    class QuickDial
    {
        public class Rootobject
        {
            public Data data { get; set; }
            public string revision { get; set; }
            /// <summary>
            /// Parsed as a DateTime; a value that is not a date makes deserialization fail.
            /// </summary>
            public DateTime timestamp { get; set; }
            public string version { get; set; }
            public string node { get; set; }
            public string request_id { get; set; }
            public string status { get; set; }
            public string auth_token { get; set; }
        }

        public class Data
        {
            public string application_name { get; set; }
            public Application_Data application_data { get; set; }
            /// <summary>
            /// Each Endpoint carries its own routing, codecs, channel variables and metaflows.
            /// </summary>
            public Endpoint[] endpoints { get; set; }
            /// <summary>
            /// timeout, ignore_early_media and continue_on_fail are value types, so an absent key
            /// yields 0 or false.
            /// </summary>
            public int timeout { get; set; }
            public bool ignore_early_media { get; set; }
            public string media { get; set; }
            public string outbound_caller_id_name { get; set; }
            public string outbound_caller_id_number { get; set; }
            public string outbound_callee_id_name { get; set; }
            public string outbound_callee_id_number { get; set; }
            public string dial_endpoint_method { get; set; }
            public bool continue_on_fail { get; set; }
            /// <summary>
            /// Request-level variables; endpoints use Custom_Channel_Vars1, which shares only
            /// account_id, authorizing_id and authorizing_type with this type.
            /// </summary>
            public Custom_Channel_Vars custom_channel_vars { get; set; }
            public string[] export_custom_channel_vars { get; set; }
        }

        public class Application_Data
        {
            public string route { get; set; }
        }

        public class Custom_Channel_Vars
        {
            public string account_id { get; set; }
            public string retain_cid { get; set; }
            public string inherit_codec { get; set; }
            public string authorizing_type { get; set; }
            public string authorizing_id { get; set; }
        }

        public class Endpoint
        {
            public string invite_format { get; set; }
            /// <summary>
            /// String-typed, unlike the bool of the same name on Data.
            /// </summary>
            public string ignore_early_media { get; set; }
            public string route { get; set; }
            public string presence_id { get; set; }
            public Custom_Sip_Headers custom_sip_headers { get; set; }
            public string[] codecs { get; set; }
            public Custom_Channel_Vars1 custom_channel_vars { get; set; }
            public string outbound_call_id { get; set; }
            public string to_user { get; set; }
            public string to_username { get; set; }
            public string to_realm { get; set; }
            public string to_did { get; set; }
            public string endpoint_id { get; set; }
            public Metaflows metaflows { get; set; }
        }

        public class Custom_Sip_Headers
        {
            /// <summary>
            /// Header names use underscores, so only JSON keys spelled that way fill them.
            /// </summary>
            public string x_kazoo_invite_format { get; set; }
            public string x_kazoo_aor { get; set; }
            public string alert_info { get; set; }
        }

        public class Custom_Channel_Vars1
        {
            public string sip_invite_domain { get; set; }
            /// <summary>
            /// The only bool here; a missing key leaves it false.
            /// </summary>
            public bool media_encryption_enforce_security { get; set; }
            public string loopback_bowout { get; set; }
            public string simplify_loopback { get; set; }
            public string authorizing_type { get; set; }
            public string call_forward { get; set; }
            public string account_id { get; set; }
            public string owner_id { get; set; }
            public string authorizing_id { get; set; }
        }

        public class Metaflows
        {
            public Numbers numbers { get; set; }
            public Patterns patterns { get; set; }
            /// <summary>
            /// binding_digit is a string, so its value is kept as received.
            /// </summary>
            public string binding_digit { get; set; }
            public string owner_id { get; set; }
        }

        public class Numbers
        {
            /// <summary>
            /// A single fixed property; other keys under numbers are dropped under Newtonsoft's
            /// default handling of unknown members.
            /// </summary>
            public _30 _30 { get; set; }
        }

        public class _30
        {
            public string module { get; set; }
            public Data1 data { get; set; }
        }

        public class Data1
        {
            /// <summary>
            /// False when the key is absent.
            /// </summary>
            public bool auto_answer { get; set; }
        }

        public class Patterns
        {
            /// <summary>
            /// Like numbers, only this one property is read; other keys are dropped.
            /// </summary>
            public _330_93 _330_93 { get; set; }
        }

        public class _330_93
        {
            public string module { get; set; }
            public Data2 data { get; set; }
        }

        public class Data2
        {
            public string takeback_dtmf { get; set; }
        }
    }
}
