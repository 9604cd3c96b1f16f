/*
 * Subscription modes, from NotInStore and Free through the editor tiers to Trial.
 */
namespace Velvario.ProjectMac
{
public enum SubscriptionMode
{
NotInStore,
Free,
ViewerPlus,
Editor,
EnterpriseEditor,
Viewer,
Trial
}
}
