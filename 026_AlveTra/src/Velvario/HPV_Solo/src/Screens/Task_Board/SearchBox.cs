/*
 * User control for the board search box; it adds no behaviour.
 */
using AlveTra.Screens;

namespace Velvario.HPV_Solo.src.Screens.Task_Board
{
	public class SearchBox: UserControl
	{
		public SearchBox()
		{}
	}
}
