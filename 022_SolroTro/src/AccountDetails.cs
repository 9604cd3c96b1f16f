/*
 * Company size and industry strings, carried in SubscriptionResponse.AccountDetails.
 */
namespace SolroTro
{
    public class AccountDetails
    {
        public string CompanySize { get; set; }
        public string Industry { get; set; }
    }
}
