/*
 * Keeps the global settings tab view on the Holidays tab while the dialog reports invalid
 * holidays, refusing any switch away from it. The current tab is identified by its localized label
 * text.
 */
using AppKit;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.Unify.GlobalSettings
{
	public class NSTabGlobalSettingsDelegate : NSTabViewDelegate
	{
		private GlobalSettingsDialog _globalSettingsDialog;

		public NSTabGlobalSettingsDelegate(GlobalSettingsDialog dialog)
		{
			_globalSettingsDialog = dialog;
		}

		public override bool ShouldSelectTabViewItem(NSTabView tabView, NSTabViewItem item)
		{
			//Can't leave holidays until all the fields are valid
			if (tabView.Selected.Label == MyDocument.
				GetRibbonText("kGlobalSettings_Holidays") && !_globalSettingsDialog.AreHolidaysValid()
			   )
			{
				return false;
			}

			return true;
		}
	}
}
