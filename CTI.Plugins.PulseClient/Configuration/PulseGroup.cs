/*
 * Holds one group as three public fields that the constructor sets. It has a single Number, unlike
 * the numbers array in PulseClientGroups.Data.
 */
namespace CTI.Plugins.PulseClient.Configuration
{
    public class PulseGroup
    {
        public string Id;
        public string Name;
        public string Number;

        public PulseGroup(string id, string name, string number)
        {
            Id = id;
            Name = name;
            Number = number;
        }
    }
}
