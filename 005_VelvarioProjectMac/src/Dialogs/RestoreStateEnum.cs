/*
 * Steps of a restore process, from None and Started through transactions, receipt and subscription
 * info.
 */
using Foundation;
using static MppPlusUtils;

namespace Velvario.ProjectMac.Dialogs
{
public enum RestoreStateEnum
{
None,
Started,
UpdateTransactions,
UpdateReceipt,
UpdateSubscriptionInfo,
}
}
