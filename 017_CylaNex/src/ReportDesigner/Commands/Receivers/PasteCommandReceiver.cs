/*
 * Declares PasteCommandReceiver, a class with no members.
 */
namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class PasteCommandReceiver
    {
    }
}
