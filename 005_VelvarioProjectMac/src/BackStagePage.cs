/*
 * Lists backstage pages for file operations, account, options and billing, with None meaning no
 * page.
 */
namespace Velvario.ProjectMac
{
public enum BackStagePage
{
Home,
New,
Open,
Info,
Save,
Save_As,
Print,
Siri,
Share,
Import,
Export,
Close,
Account,
Options,
None,
Billing

}
}
