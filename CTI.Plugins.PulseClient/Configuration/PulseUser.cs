/*
 * Describes one user record as nested plain classes whose lowercase property names are matched by
 * name when the record is read from JSON. Rootobject has the same envelope fields as
 * PulseAccount.Rootobject and wraps a Data object. Data branches into caller ID, apps, call
 * forwarding, call restrictions, hotdesk, media, UI help and call recording settings. Nested names
 * such as Caller_Id, Call_Restriction and Myaccount match classes in PulseAccount, but these are
 * separate types with different members. Any member a class does not declare has no property to
 * land in.
 */
using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    /// <summary>
    /// PulseUser has no members of its own and only groups the nested classes, which code names as
    /// PulseUser.Data and so on.
    /// </summary>
    public class PulseUser
    {
        /// <summary>
        /// Rootobject is the same envelope shape as PulseAccount.Rootobject, with data holding the
        /// user and timestamp parsed as a DateTime.
        /// </summary>
        public class Rootobject
        {
            public Data data { get; set; }
            public string revision { get; set; }
            public DateTime timestamp { get; set; }
            public string version { get; set; }
            public string node { get; set; }
            public string request_id { get; set; }
            public string status { get; set; }
            public string auth_token { get; set; }
        }

        public class Data
        {
            public Caller_Id_Options caller_id_options { get; set; }
            public Caller_Id caller_id { get; set; }
            public string username { get; set; }
            public string email { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
            /// <summary>
            /// priv_level is kept as text, so any comparison against it is a string comparison.
            /// </summary>
            public string priv_level { get; set; }
            public string presence_id { get; set; }
            public string timezone { get; set; }
            /// <summary>
            /// Only the voip and userportal apps are declared, so no other app under this key is
            /// kept.
            /// </summary>
            public Apps apps { get; set; }
            public Call_Forward call_forward { get; set; }
            public Call_Restriction call_restriction { get; set; }
            public Hotdesk hotdesk { get; set; }
            public Contact_List contact_list { get; set; }
            public Music_On_Hold music_on_hold { get; set; }
            /// <summary>
            /// Every bool in Data reads false when its key is absent, so a missing flag cannot be
            /// told apart from an explicit false.
            /// </summary>
            public bool enabled { get; set; }
            public bool vm_to_email_enabled { get; set; }
            public bool verified { get; set; }
            public bool require_password_update { get; set; }
            public bool is_sub_account_rep { get; set; }
            public Media media { get; set; }
            public Notifications notifications { get; set; }
            public bool fax_to_email_enabled { get; set; }
            public bool record_call { get; set; }
            public bool advanced { get; set; }
            public Ui_Metadata ui_metadata { get; set; }
            /// <summary>
            /// queues holds its entries as strings, while acdc_skills below is untyped.
            /// </summary>
            public string[] queues { get; set; }
            public Dial_Plan dial_plan { get; set; }
            public Ringtones ringtones { get; set; }
            public Do_Not_Disturb do_not_disturb { get; set; }
            public Profile profile { get; set; }
            public string account_name { get; set; }
            public Ui_Help ui_help { get; set; }
            /// <summary>
            /// appList is camel-cased, unlike its neighbours, so binding it relies on that exact
            /// spelling.
            /// </summary>
            public string[] appList { get; set; }
            public Directories directories { get; set; }
            /// <summary>
            /// acdc_agent_priority is a plain int, so an absent value reads as 0.
            /// </summary>
            public int acdc_agent_priority { get; set; }
            public object[] acdc_skills { get; set; }
            /// <summary>
            /// dynamic_cid_list is a string, the same type as DynamicCidList in
            /// PulseClientConfiguration.
            /// </summary>
            public string dynamic_cid_list { get; set; }
            public Smartpbx smartpbx { get; set; }
            public string id { get; set; }
        }

        public class Caller_Id_Options
        {
            public string outbound_privacy { get; set; }
        }

        /// <summary>
        /// This Caller_Id has only external and internal entries, while PulseAccount.Caller_Id also
        /// has emergency.
        /// </summary>
        public class Caller_Id
        {
            public External external { get; set; }
            /// <summary>
            /// The property needs the leading underscore because internal is a C# keyword.
            /// </summary>
            public Internal _internal { get; set; }
        }

        public class External
        {
            public string number { get; set; }
            public string name { get; set; }
        }

        public class Internal
        {
            public string name { get; set; }
            public string number { get; set; }
        }

        /// <summary>
        /// Voip and Userportal have the same five string members but are separate types.
        /// </summary>
        public class Apps
        {
          public Voip voip { get; set; }         
          public Userportal userportal { get; set; }
        }

        public class Voip
        {
            public string id { get; set; }
            public string label { get; set; }
            public string icon { get; set; }
            public string desc { get; set; }
            public string api_url { get; set; }
        }

        public class Userportal
        {
            public string id { get; set; }
            public string label { get; set; }
            public string icon { get; set; }
            public string desc { get; set; }
            public string api_url { get; set; }
        }

        /// <summary>
        /// Every flag here reads false when absent, and number is the only non-bool member.
        /// </summary>
        public class Call_Forward
        {
            public bool substitute { get; set; }
            public bool enabled { get; set; }
            public bool require_keypress { get; set; }
            public bool keep_caller_id { get; set; }
            public bool direct_calls_only { get; set; }
            public bool ignore_early_media { get; set; }
            public bool failover { get; set; }
            public string number { get; set; }
        }

        /// <summary>
        /// Holds fourteen restriction categories, each a separate single-member class with one
        /// action string. Any category the class does not list is not kept, and one that is listed
        /// but absent stays null.
        /// </summary>
        public class Call_Restriction
        {
            public Closed_Groups closed_groups { get; set; }
            public Emergency emergency { get; set; }
            public Intern2 intern2 { get; set; }
            public Intern3 intern3 { get; set; }
            public Intern4 intern4 { get; set; }
            public Intern5 intern5 { get; set; }
            public Intern6 intern6 { get; set; }
            public Gemeente gemeente { get; set; }
            public Mobiel mobiel { get; set; }
            public Nationaal_Vast nationaal_vast { get; set; }
            public Servicenummers_Betaald servicenummers_betaald { get; set; }
            public Servicenummers_Gratis servicenummers_gratis { get; set; }
            public Internationaal internationaal { get; set; }
            public Unknown unknown { get; set; }
        }

        public class Closed_Groups
        {
            public string action { get; set; }
        }

        public class Emergency
        {
            public string action { get; set; }
        }

        public class Intern2
        {
            public string action { get; set; }
        }

        public class Intern3
        {
            public string action { get; set; }
        }

        public class Intern4
        {
            public string action { get; set; }
        }

        public class Intern5
        {
            public string action { get; set; }
        }

        public class Intern6
        {
            public string action { get; set; }
        }

        public class Gemeente
        {
            public string action { get; set; }
        }

        public class Mobiel
        {
            public string action { get; set; }
        }

        public class Nationaal_Vast
        {
            public string action { get; set; }
        }

        public class Servicenummers_Betaald
        {
            public string action { get; set; }
        }

        public class Servicenummers_Gratis
        {
            public string action { get; set; }
        }

        public class Internationaal
        {
            public string action { get; set; }
        }

        public class Unknown
        {
            public string action { get; set; }
        }

        /// <summary>
        /// id is the only non-bool member of Hotdesk, and every flag reads false when absent.
        /// </summary>
        public class Hotdesk
        {
            public bool enabled { get; set; }
            public bool require_pin { get; set; }
            public bool keep_logged_in_elsewhere { get; set; }
            public string id { get; set; }
            public bool sync_acdc_agent_state { get; set; }
        }

        public class Contact_List
        {
            public bool exclude { get; set; }
        }

        /// <summary>
        /// Music_On_Hold and the other empty classes give their parent property a type but keep
        /// none of its content.
        /// </summary>
        public class Music_On_Hold
        {
        }

        public class Media
        {
            public Encryption encryption { get; set; }
            public Audio audio { get; set; }
            public Video video { get; set; }
        }

        /// <summary>
        /// methods is untyped, so its elements must be inspected before use.
        /// </summary>
        public class Encryption
        {
            public bool enforce_security { get; set; }
            public object[] methods { get; set; }
        }

        /// <summary>
        /// Audio codecs are read as strings, while Video codecs below are untyped.
        /// </summary>
        public class Audio
        {
            public string[] codecs { get; set; }
        }

        public class Video
        {
            public object[] codecs { get; set; }
        }

        public class Notifications
        {
        }

        public class Ui_Metadata
        {
            public string version { get; set; }
            public string ui { get; set; }
            public string origin { get; set; }
        }

        public class Dial_Plan
        {
        }

        public class Ringtones
        {
        }

        public class Do_Not_Disturb
        {
            public bool enabled { get; set; }
        }

        public class Profile
        {
        }

        /// <summary>
        /// Ui_Help holds two walkthrough flags under separate types.
        /// </summary>
        public class Ui_Help
        {
            public Myaccount myaccount { get; set; }
            public Voip1 voip { get; set; }
        }

        /// <summary>
        /// This Myaccount differs from PulseAccount.Myaccount and holds one bool.
        /// </summary>
        public class Myaccount
        {
            public bool showfirstUseWalkthrough { get; set; }
        }

        /// <summary>
        /// Voip1 is numbered because Voip is already declared in this outer class for the apps
        /// entry.
        /// </summary>
        public class Voip1
        {
            public bool showDashboardWalkthrough { get; set; }
        }

        public class Directories
        {
        }

        /// <summary>
        /// Smartpbx holds only the call recording setting, whose enabled flag reads false when
        /// absent.
        /// </summary>
        public class Smartpbx
        {
            public Call_Recording call_recording { get; set; }
        }

        public class Call_Recording
        {
            public bool enabled { get; set; }
        }

    }
}
