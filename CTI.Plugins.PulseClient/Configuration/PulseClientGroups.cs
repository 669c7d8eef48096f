/*
 * Models a paged list of groups: Rootobject adds the paging fields start_key, next_start_key and
 * page_size to the usual envelope and holds the entries as a Data array. Each entry carries an id,
 * name, type, a numbers array, untyped patterns, a featurecode flag and a group_id.
 */
using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    /// <summary>
    /// The class has no access modifier, so it and its nested types are internal to this assembly.
    /// </summary>
    class PulseClientGroups
    {
        public class Rootobject
        {
            /// <summary>
            /// next_start_key and start_key are paging keys kept as strings, and page_size is an
            /// int that reads 0 when absent.
            /// </summary>
            public string next_start_key { get; set; }
            public int page_size { get; set; }
            public string start_key { get; set; }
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
            public string type { get; set; }
            public string[] numbers { get; set; }
            /// <summary>
            /// The patterns elements are untyped, unlike numbers, whose elements are read as
            /// strings.
            /// </summary>
            public object[] patterns { get; set; }
            public bool featurecode { get; set; }
            public string group_id { get; set; }
        }

    }
}
