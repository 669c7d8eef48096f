namespace CTI.Plugins.Exact.Model
{
    /// <summary>
    /// Envelope of the REST API's replies: { "d": { "results": [ ... ] } }.
    /// </summary>
    public class ODataReply<T>
    {
        public Results d { get; set; }

        public class Results
        {
            public T[] results { get; set; }
        }
    }

    public class Me
    {
        public int CurrentDivision { get; set; }
    }

    public class Division
    {
        public int Code { get; set; }
        public string Description { get; set; }
    }
}
