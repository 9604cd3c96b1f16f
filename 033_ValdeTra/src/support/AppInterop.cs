/*
 * Reassignable static delegates carry notifications and queries out of the project code; each
 * starts as a do-nothing body or fixed answer, so it can be invoked before assignment without a
 * null check.
 */
using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support
{
	public static class AppInterop
	{
		public delegate void OnProjectCalculatedDelegate();
		public static OnProjectCalculatedDelegate OnProjectCalculated = delegate { };


		public delegate void OnTaskSetFieldDelegate(Task task, int fieldId, string oldValue, string newValue);
		public static OnTaskSetFieldDelegate OnTaskSetField = delegate {};


		public delegate bool IsTeamMemberDelegate(string emailAddress);
		/// <summary>
		/// Until replaced, every address answers false.
		/// </summary>
		public static IsTeamMemberDelegate IsTeamMember = emailAddress => false;


		public delegate void ShowInformationMessageBoxDelegate(string text);
		public static ShowInformationMessageBoxDelegate ShowInformationMessageBox = delegate { };


        public delegate void SwitchToViewDelegate(string viewName);
		public static SwitchToViewDelegate SwitchToView = delegate { };
		/// <summary>
		/// The default yields null rather than a view name.
		/// </summary>
		public static Func<string> GetCurrentViewName = () => null;
    }
}
