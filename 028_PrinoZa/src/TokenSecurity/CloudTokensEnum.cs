/*
 * Keys for the three cloud services whose tokens a host stores.
 */
namespace PrinoZa.TokenSecurity
{
    public enum CloudTokensEnum
    {
        GoogleTokens,
        DropboxTokens,
        OneDriveTokens
    }
}
