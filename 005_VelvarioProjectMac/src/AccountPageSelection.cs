/*
 * Enumerates the pages an account view can show, from signing in to signing out.
 */
namespace Velvario.ProjectMac
{
public enum AccountPageSelection
{
Sign_In,
About,
Account_Information,
Organization_Information,
Purchase,
Sign_Out
}
}
