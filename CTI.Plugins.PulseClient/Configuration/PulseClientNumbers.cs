/*
 * Models a list of number entries: Rootobject holds an Entry array in data next to the envelope
 * fields, and each Entry pairs an id and a key with a Value holding capture_group_key, name and
 * number.
 */
using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    class PulseClientNumbers
    {
        public class Rootobject
        {
            /// <summary>
            /// Unlike PulseClientGroups.Rootobject, this envelope has page_size but no start or
            /// next keys.
            /// </summary>
            public int page_size { get; set; }
            public Entry[] data { get; set; }
            public string revision { get; set; }
            public DateTime timestamp { get; set; }
            public string version { get; set; }
            public string node { get; set; }
            public string request_id { get; set; }
            public string status { get; set; }
            public string auth_token { get; set; }
        }

        public class Entry
        {
            public string id { get; set; }
            public string key { get; set; }
            /// <summary>
            /// value is an object, so an entry without one leaves it null and callers must check
            /// before reading name or number.
            /// </summary>
            public Value value { get; set; }
        }

        public class Value
        {
            public string capture_group_key { get; set; }
            public string name { get; set; }
            public string number { get; set; }
        }

    }
}
