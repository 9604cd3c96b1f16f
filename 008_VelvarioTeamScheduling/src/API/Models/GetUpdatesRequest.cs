/*
 * JSON body posted to GetUpdates: the user's credentials, the last update time and the project
 * file GUIDs already held.
 */
using System;

namespace Velvario.TeamScheduling.API.Models
{
    /// <summary>
    /// GetUpdates request object.
    /// </summary>
    public class GetUpdatesRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public DateTime LastUpdate { get; set; }
        public string[] CurrentFileIds { get; set; }
    }
}
