/*
 * Handler signature for change notifications that carry only the sender.
 */
namespace AlveTra.GridControl
{
    public delegate void ChangedEventHandler(object sender);
}
