/*
 * Sign-up body with email, password, a referral and a mail flag.
 */
using Newtonsoft.Json;
															
namespace SolroTro.Models
{
    public class SignUpRequest
    {
        public string Email { get; set; }				 
		
		public string Password { get; set; }
		
        /// <summary>
        /// JsonProperty makes Newtonsoft write this private field under the name AppSecret, so
        /// every serialized request includes it.
        /// </summary>
        [JsonProperty("AppSecret")]
        private string _appSecret = "YOUR_SIGNUP_APP_SECRET";
		
        public string ApplicationReferral { get; set; }
        public bool SendMails { get; set; }
    }
}
