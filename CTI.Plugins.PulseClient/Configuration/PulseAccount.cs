/*
 * Describes one account record as nested plain classes whose lowercase, underscore-separated
 * property names are matched by name when the record is read from JSON. Rootobject wraps a single
 * Data object with envelope fields such as revision, timestamp, status and auth_token. Data
 * branches into caller ID, contacts, notifications, UI restrictions and metaflows. The types hold
 * no logic, and any member a class does not declare has no property to land in. Many nested names
 * also appear in PulseUser, but those are separate types with different members and cannot be
 * swapped for these.
 */
using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    /// <summary>
    /// PulseAccount has no members of its own and only groups the nested classes, so code refers to
    /// them as PulseAccount.Rootobject, PulseAccount.Data and so on.
    /// </summary>
    public class PulseAccount
    {
        /// <summary>
        /// The envelope carries the account in data, with the other fields beside it; timestamp is
        /// a DateTime, so the incoming value must be in a form the serializer can parse as a date.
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
            public Caller_Id caller_id { get; set; }
            public Contact contact { get; set; }
            public Music_On_Hold music_on_hold { get; set; }
            public Call_Restriction call_restriction { get; set; }
            public Notifications notifications { get; set; }
            public Provision provision { get; set; }
            /// <summary>
            /// The elements of apps are untyped, so each one has to be inspected or cast before
            /// use.
            /// </summary>
            public object[] apps { get; set; }
            public string name { get; set; }
            public string realm { get; set; }
            public string billing_id { get; set; }
            public string timezone { get; set; }
            public Caller_Id_Options caller_id_options { get; set; }
            public Media media { get; set; }
            public bool format_from_uri { get; set; }
            /// <summary>
            /// max_connect_failures is kept as text, so code that needs a number must parse it and
            /// handle values that are not numeric.
            /// </summary>
            public string max_connect_failures { get; set; }
            /// <summary>
            /// created is a long, so values above Int32.MaxValue (2147483647) fit without overflow.
            /// </summary>
            public long created { get; set; }
            public Ui_Metadata ui_metadata { get; set; }
            public Ui_Restrictions ui_restrictions { get; set; }
            /// <summary>
            /// descendants_count is a plain int, so it reads 0 both when the source gives 0 and
            /// when the key is absent.
            /// </summary>
            public int descendants_count { get; set; }
            public string reseller_id { get; set; }
            public bool is_reseller { get; set; }
            public Dial_Plan dial_plan { get; set; }
            public Ringtones ringtones { get; set; }
            public Preflow preflow { get; set; }
            /// <summary>
            /// The elements of blacklists are untyped, like apps.
            /// </summary>
            public object[] blacklists { get; set; }
            public string[] available_apps { get; set; }
            public Metaflows metaflows { get; set; }
            public string id { get; set; }
            public bool wnm_allow_additions { get; set; }
            public bool superduper_admin { get; set; }
            public bool enabled { get; set; }
            public string billing_mode { get; set; }
            public string notification_preference { get; set; }
        }

        /// <summary>
        /// The three caller ID entries each hold a name and a number, but External, Emergency and
        /// Internal are separate types and cannot be assigned to one another.
        /// </summary>
        public class Caller_Id
        {
            public External external { get; set; }
            public Emergency emergency { get; set; }
            /// <summary>
            /// The property needs the leading underscore because internal is a C# keyword and
            /// cannot be used as a plain identifier.
            /// </summary>
            public Internal _internal { get; set; }
        }

        public class External
        {
            public string name { get; set; }
            public string number { get; set; }
        }

        public class Emergency
        {
            public string name { get; set; }
            public string number { get; set; }
        }

        public class Internal
        {
            public string name { get; set; }
            public string number { get; set; }
        }

        public class Contact
        {
            public Technical technical { get; set; }
            public Billing billing { get; set; }
        }

        public class Technical
        {
            public string email { get; set; }
            public string number { get; set; }
        }

        public class Billing
        {
            public string email { get; set; }
            public string number { get; set; }
        }

        public class Music_On_Hold
        {
            public string media_id { get; set; }
        }

        /// <summary>
        /// Call_Restriction and the other empty classes give their parent property a type but keep
        /// none of its content.
        /// </summary>
        public class Call_Restriction
        {
        }

        public class Notifications
        {
            public Voicemail_To_Email voicemail_to_email { get; set; }
            public Fax_To_Email fax_to_email { get; set; }
            public Deregister deregister { get; set; }
            public First_Occurrence first_occurrence { get; set; }
            public Low_Balance low_balance { get; set; }
        }

        public class Voicemail_To_Email
        {
        }

        public class Fax_To_Email
        {
        }

        public class Deregister
        {
            public string send_to { get; set; }
        }

        public class First_Occurrence
        {
            public bool sent_initial_registration { get; set; }
            public bool sent_initial_call { get; set; }
        }

        /// <summary>
        /// A missing sent_low_balance reads as false and a missing last_notification as 0, the same
        /// as explicit false and zero.
        /// </summary>
        public class Low_Balance
        {
            public bool sent_low_balance { get; set; }
            public long last_notification { get; set; }
        }

        public class Provision
        {
        }

        public class Caller_Id_Options
        {
        }

        public class Media
        {
            public string bypass_media { get; set; }
        }

        public class Ui_Metadata
        {
            public string version { get; set; }
            public string ui { get; set; }
            public string origin { get; set; }
        }

        public class Ui_Restrictions
        {
            public Myaccount myaccount { get; set; }
        }

        /// <summary>
        /// Every sub-object here holds only show_* flags, and any flag left out of the source
        /// defaults to false.
        /// </summary>
        public class Myaccount
        {
            public Account account { get; set; }
            public Balance balance { get; set; }
            /// <summary>
            /// The type is Billing1 because this outer class already declares Billing for contact
            /// billing, and two nested classes in one scope cannot share a name.
            /// </summary>
            public Billing1 billing { get; set; }
            public Inbound inbound { get; set; }
            public Outbound outbound { get; set; }
            public Service_Plan service_plan { get; set; }
            public Transactions transactions { get; set; }
            public User user { get; set; }
        }

        public class Account
        {
            public bool show_tab { get; set; }
        }

        public class Balance
        {
            public bool show_credit { get; set; }
            public bool show_header { get; set; }
            public bool show_minutes { get; set; }
            public bool show_tab { get; set; }
        }

        public class Billing1
        {
            public bool show_tab { get; set; }
        }

        public class Inbound
        {
            public bool show_tab { get; set; }
        }

        public class Outbound
        {
            public bool show_tab { get; set; }
        }

        public class Service_Plan
        {
            public bool show_tab { get; set; }
        }

        public class Transactions
        {
            public bool show_tab { get; set; }
        }

        public class User
        {
            public bool show_tab { get; set; }
        }

        public class Dial_Plan
        {
        }

        public class Ringtones
        {
        }

        public class Preflow
        {
        }

        /// <summary>
        /// binding_digit and owner_id are plain strings, while numbers and patterns each point to
        /// an object with a single fixed member.
        /// </summary>
        public class Metaflows
        {
            public Numbers numbers { get; set; }
            public Patterns patterns { get; set; }
            public string binding_digit { get; set; }
            public string owner_id { get; set; }
        }

        /// <summary>
        /// Numbers declares only the _30 member, so any other entry in the same object has no
        /// property to bind to.
        /// </summary>
        public class Numbers
        {
            public _30 _30 { get; set; }
        }

        /// <summary>
        /// _30 pairs a module string with a Data1 settings object.
        /// </summary>
        public class _30
        {
            public string module { get; set; }
            public Data1 data { get; set; }
        }

        /// <summary>
        /// Data1 is numbered because Data is already taken by the account body in this outer class.
        /// </summary>
        public class Data1
        {
            public bool auto_answer { get; set; }
        }

        /// <summary>
        /// Patterns declares only the _33093 member, so, as with Numbers, no other entry in that
        /// object is kept.
        /// </summary>
        public class Patterns
        {
            public _33093 _33093 { get; set; }
        }

        public class _33093
        {
            public string module { get; set; }
            public Data2 data { get; set; }
        }

        /// <summary>
        /// Data2 is numbered for the same name clash as Data1, and its single value is kept as a
        /// string.
        /// </summary>
        public class Data2
        {
            public string takeback_dtmf { get; set; }
        }

    }
}
