/*
 * Fixed X-axis label: OrderId decides its sort order and slot in Chart, and Text is what gets
 * drawn.
 */
namespace CylaNex
{
    public class ChartLabel
    {
        public readonly int OrderId;
        public readonly string Text;

        public ChartLabel(int orderId, string text)
        {
            OrderId = orderId;
            Text = text;
        }
    }
}
