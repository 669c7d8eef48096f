/*
 * Holds the account, user, reseller, group and token values for a client in one object that is
 * filled by a single constructor call. Every property also has a public setter, so any value can
 * be replaced after construction.
 */
using System.Collections.Generic;
namespace CTI.Plugins.PulseClient.Configuration
{
    public class PulseClientConfiguration
    {
        /// <summary>
        /// Each argument is assigned to its property without checks, so nulls are stored as given.
        /// The groups list is kept by reference, so later changes the caller makes to that list
        /// also show through Groups.
        /// </summary>
        public PulseClientConfiguration(string accountId, string accountName, string userId, string userName, PulseUser.Rootobject pulseUser, string dynamicCidList, List<PulseGroup> groups, string resellerId, string resellerName, string token)
        {
            AccountId = accountId;
            AccountName = accountName;
            UserId = userId;
            UserName = userName;
            PulseUser = pulseUser;
            DynamicCidList = dynamicCidList;
            Groups = groups;
            ResellerId = resellerId;
            ResellerName = resellerName;
            Token = token;
        }
        public string AccountId { get; set; }
        public string AccountName { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public PulseUser.Rootobject PulseUser { get; set; }
        /// <summary>
        /// DynamicCidList is a string, the same type as dynamic_cid_list in PulseUser.Data.
        /// </summary>
        public string DynamicCidList { get; set; }
        public List<PulseGroup> Groups { get; set; }
        public string ResellerId { get; set; }
        public string ResellerName { get; set; }
        public string Token { get; set; }
    }
}
