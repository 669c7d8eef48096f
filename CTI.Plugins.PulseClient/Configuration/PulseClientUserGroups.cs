/*
 * Models a list of user groups: Rootobject holds a Data array in data beside the envelope fields,
 * and each entry carries an id, name, a features string array and an int endpoints value.
 */
using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    class PulseClientUserGroups
    {
        public class Rootobject
        {
            public int page_size { get; set; }
            public Data[] data { get; set; }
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
            public string id { get; set; }
            public string name { get; set; }
            public string[] features { get; set; }
            /// <summary>
            /// endpoints is an int, so the source must give a JSON number here rather than a list,
            /// and it reads 0 when absent.
            /// </summary>
            public int endpoints { get; set; }
        }
    }
}
