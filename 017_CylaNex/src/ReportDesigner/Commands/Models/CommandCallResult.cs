/*
 * Reply carrying a command's result; GetResultAs casts it directly, without conversion.
 */
namespace CylaNex.ReportDesigner.Commands.Models
{
  public class CommandCallResult : Communication.InteropMessage
  {
    public object Result { get; set; }

		public T GetResultAs<T>()
		{
			return (T)Result;
		}
	}
}
