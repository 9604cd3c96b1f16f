/*
 * Shows a window listing the team's divisions, fetched from a remote service, and lets the user
 * add, view, edit or delete them. AwakeFromNib builds the UI and then starts the first load on a
 * background task. Each load, including those after an add, edit or delete, ends by queuing to the
 * main thread a data-source update, a re-sort and a table reload. The user's sort choice is kept
 * in a field and reapplied after every reload. ShowDialog runs the window as a modal session until
 * WindowWillClose clears the running flag.
 */
using System;

using AppKit;

using SolroTro;
using SolroTro.Models;
using SolroTro.Funks;
using System.Threading.Tasks;
using Foundation;

namespace Velvario.ProjectMac.Unify.Divisions
{
	[Register("DivisionsDialog")]
    public class DivisionsDialog : NSWindowController
	{		
		/// <summary>
		/// Created in SetDivisionsTable; every later load and every table callback goes through
		/// this instance.
		/// </summary>
		private DivisionsDataSource _divisionsDataSource;
		
		/// <summary>
		/// Holds the current sort order, which SortTableData reapplies after each load; it starts
		/// ascending on "name".
		/// </summary>
		private NSSortDescriptor _sortDescriptor = new NSSortDescriptor("name", true);

		/// <summary>
		/// The handle from BeginModalSession, kept so ShowDialog can end the same session.
		/// </summary>
		private nint session;
		/// <summary>
		/// True while the modal loop in ShowDialog should keep going; WindowWillClose sets it to
		/// false.
		/// </summary>
		private bool running;

		//constructors
		public DivisionsDialog(ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public DivisionsDialog(Foundation.NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the window from the nib named "DivisionsDialog"; outlets are wired later, in
		/// AwakeFromNib.
		/// </summary>
		public DivisionsDialog() : base("DivisionsDialog")
		{

		}

		private void Initialize()
		{

		}
		
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

			// SetDivisionsTable must run before the load below, because LoadDivisionsData writes
			// to the data source it creates.
			SetLoadingIndicators();
			SetDivisionsTable();
			SetButtonActions();
			SetLanguage();

            // The fetch runs off the main thread; its UI work is queued back to the main thread.
            Task.Run(async () => {
                await LoadDataFromUPS();
            });
        }
		
		private async Task LoadDivisionsData()
        {
			var divArray = await UPSHelper.Instance.DivisionsClient.GetDivisionsForTeamAsync();
            // A refused call gives null, and fails the load as a thrown error does.
            DivisionInformation[] divisions = divArray ?? throw new Exception();

            // The update, sort and reload are queued together, so the table never shows the new
            // list in the old order.
            InvokeOnMainThread(() => {
				_divisionsDataSource.UpdateDivisionsList(divisions);
				SortTableData();
                divisionsTableView.ReloadData();
            });
        }

		/// <summary>
		/// Queued with BeginInvokeOnMainThread, so it can be called from any thread; calls run in
		/// the order they were queued.
		/// </summary>
		private void ToggleContentVisibility(bool showLoading)
        {
            BeginInvokeOnMainThread(() => {
                loadingOverlay.Hidden = !showLoading;

                if (showLoading)
                    loadingIndicator.StartAnimation(this);
                else
                    loadingIndicator.StopAnimation(this);
            });
        }

		private void SetLoadingIndicators()
        {
            loadingIndicator.UsesThreadedAnimation = true;
            loadingIndicator.Frame = new CoreGraphics.CGRect(
                loadingIndicator.Frame.X,
                loadingIndicator.Frame.Y,
                25,
                25
            );

            loadingOverlay.WantsLayer = true;
            // A black layer with a low alpha value, so the content stays faintly visible behind
            // the spinner.
            loadingOverlay.Layer.BackgroundColor = NSColor.FromRgba(
                0,
                0,
                0,
                10
            ).CGColor;
        }

        private void SetDivisionsTable()
        {
            // Starts with an empty list so the table can draw before the first fetch returns.
            _divisionsDataSource = new DivisionsDataSource(new DivisionInformation[] { });
		
			// Lets the dialog record a sort order the user picks from the column headers.
			_divisionsDataSource.OnSortDescriptorChanged += OnSortDescriptionChanged;

			_divisionsDataSource.OnEditDivision += EditDivision;
			_divisionsDataSource.OnDeleteDivision += DeleteDivision;

			divisionsTableView.DataSource = _divisionsDataSource;
			divisionsTableView.Delegate = new DivisionsTableDelegate(_divisionsDataSource);

			divisionsTableView.DoubleClick += OnTableDoubleClick;

			// Shows the initial sort indicator on the empty table.
			SortTableData();
		}

		private void SortTableData()
		{
            ToggleContentVisibility(true);
			// The same one-descriptor array goes to the data source and to the table, so the
			// header indicator matches the row order.
			var sortDescs = new NSSortDescriptor[] { 
				_sortDescriptor
			};
			_divisionsDataSource.Sort(sortDescs);
			divisionsTableView.SortDescriptors = sortDescs;
            ToggleContentVisibility(false);
		}

		void OnTableDoubleClick(object sender, EventArgs e)
		{
			ShowDivisionInformationDialog();
		}

		private void OnSortDescriptionChanged()
		{
			// Only the first descriptor is kept, and the next SortTableData reapplies it after a
			// reload.
			_sortDescriptor = divisionsTableView.SortDescriptors[0];
		}

		private void DeleteDivision(DivisionInformation divisionInformation)
		{
            // Passing true here gives the same check that LoadDataFromUPS uses before a fetch.
            if (!MacUtils.isInternetAvailable(true))
            {
                var alert = new NSAlert();
                alert.MessageText = "You need internet connection for this option";
                alert.RunModal();
                return;
            }

			// DeleteDivisionFromUPS returns to the main thread at once, so this task only starts
			// the work.
			Task.Run(async () => {
				await DeleteDivisionFromUPS(divisionInformation);
			});
        }

		private void EditDivision(DivisionInformation divisionInformation)
		{
			ShowDivisionInformationDialog(divisionInformation);
		}

		private async Task DeleteDivisionFromUPS(DivisionInformation divisionInfo)
		{
			// Everything below runs in the queued main-thread callback: the permission checks, the
			// choice dialog, the removal and the reload. The outer Task completes as soon as the
			// callback is queued.
			BeginInvokeOnMainThread(async () =>
            {
                // Both checks must pass: a non-admin gets the first message, and an admin who is
                // not an editor gets the second.
                if (!UPSHelper.Instance.IsAdmin())
                {
					ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_OnlyAdminMsg1"));
                    return;
                }

                if (!UPSHelper.Instance.IsEditor())
				{
					ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_OnlyAdminEditorsMsg1"));
                    return;
                }

				var dialog = new DivisionDeleteActionRequired(divisionInfo);

				// Each handler records one choice. If neither has run by the time ShowDialog
				// returns, the action stays NotSet and nothing is removed.
				var action = RemoveDivisionRequest.FilesActions.NotSet;
				Action onMoveToRoot = () => { action = RemoveDivisionRequest.FilesActions.MoveToRoot; };
                dialog.OnMoveToRoot += onMoveToRoot;

				Action onDelete = () => { action = RemoveDivisionRequest.FilesActions.DeleteAll; };
				dialog.OnDelete += onDelete;

				dialog.ShowDialog();

				if (action == RemoveDivisionRequest.FilesActions.NotSet)
				{
					return;
				}

				await UPSHelper.Instance.DivisionsClient.RemoveDivisionAsync(divisionInfo.Id, action);

                // Reloads so the table drops the removed division.
                await LoadDataFromUPS();
            });
        }

        private void SetButtonActions()
        {
            cancelButton.Activated += (sender, e) => {
                Close();
            };

            addDivisionButton.Activated += (object sender, EventArgs e) => {
				// Adding checks only IsAdmin, unlike delete, which also requires IsEditor.
				if (!UPSHelper.Instance.IsAdmin())
				{
					ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_OnlyAdminMsg1"));
					return;
				}

				var dialog = new DivisionInformationDialog(null, true);
				// Only a successful creation triggers a reload; closing the dialog without
				// creating one leaves the list as it is.
				dialog.OnDivisionCreated += async () => {
					await LoadDataFromUPS();
				};

				dialog.ShowDialog();
            };

            divisionsInfoButton.Activated += (object sender, EventArgs e) => {
                ShowDivisionInformationDialog();
            };

            helpButton.Activated += (object sender, EventArgs e) => {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(364));
            };
        }

		private void ShowDivisionInformationDialog(DivisionInformation divisionInformation = null)
		{
			// With no argument, the selected row is used. SelectedRow is -1 when nothing is
			// selected, and then the user is asked to pick one.
			if (divisionInformation == null)
			{
				if (divisionsTableView.SelectedRow != -1)
				{
					// The row index is looked up in the data source's current, sorted list, which
					// matches the table because both were sorted with the same descriptors.
					divisionInformation = _divisionsDataSource.GetDivisions()[(int)divisionsTableView.SelectedRow];
				}
				else
				{
					ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_SelectDivisionMsg"));
					return;
				}
			}

			var dialog = new DivisionInformationDialog(divisionInformation);
			dialog.OnDivisionEdited += async () => {
				await LoadDataFromUPS();
			};
			// Closing the information dialog also closes this window, which ends its modal loop.
			dialog.OnClosed += () => {
				Close();
			};

			dialog.ShowDialog();
        }

        private async Task LoadDataFromUPS()
        {
            if (!MacUtils.isInternetAvailable(true))
            {
                // The first load runs off the main thread, so the alert is queued to it.
                BeginInvokeOnMainThread(() =>
                {
                    var alert = new NSAlert();
                    alert.MessageText = "You need internet connection for this option";
                    alert.RunModal();
                });
                return;
            }

            ToggleContentVisibility(true);

            // A failed fetch is reported, and the loading overlay is hidden whatever the outcome.
            try
            {
                await LoadDivisionsData();
            }
            catch (Exception)
            {
                BeginInvokeOnMainThread(() => ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational));
            }
            finally
            {
                ToggleContentVisibility(false);
            }
		}

		private void SetLanguage()
		{
			Window.Title = MyDocument.GetRibbonText("kDivisions_Title");

			nameColumn.Title = MyDocument.GetRibbonText("kDivisions_List_Name");
			actionColumn.Title = MyDocument.GetRibbonText("kDivisions_List_Action");

			addDivisionButton.Title = MyDocument.GetRibbonText("kDivisions_AddNewDivision");
			divisionsInfoButton.Title = MyDocument.GetRibbonText("kDivisions_OpenDivisionInfo");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
		}

		/// <summary>
		/// The loop continues while running is true or the session still reports Continues. After
		/// WindowWillClose sets running to false and calls StopModal, the next non-Continues result
		/// ends it.
		/// </summary>
		public void ShowDialog() {
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            int state = (int)NSRunResponse.Continues;

            while ((running) || (state == (int)NSRunResponse.Continues)) {
                state = (int)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) {
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

		[Outlet]
		NSTableColumn actionColumn { get; set; }

		[Outlet]
		NSButton addDivisionButton { get; set; }

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSButton divisionsInfoButton { get; set; }

		[Outlet]
		NSTableView divisionsTableView { get; set; }

		[Outlet]
		NSButton helpButton { get; set; }

		[Outlet]
		NSProgressIndicator loadingIndicator { get; set; }

		[Outlet]
		NSView loadingOverlay { get; set; }

		[Outlet]
		NSTableColumn nameColumn { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears it, skipping any already null, so a second
		/// call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (nameColumn != null) {
				nameColumn.Dispose();
				nameColumn = null;
			}

			if (actionColumn != null) {
				actionColumn.Dispose();
				actionColumn = null;
			}

			if (addDivisionButton != null) {
				addDivisionButton.Dispose();
				addDivisionButton = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (divisionsInfoButton != null) {
				divisionsInfoButton.Dispose();
				divisionsInfoButton = null;
			}

			if (divisionsTableView != null) {
				divisionsTableView.Dispose();
				divisionsTableView = null;
			}

			if (helpButton != null) {
				helpButton.Dispose();
				helpButton = null;
			}

			if (loadingIndicator != null) {
				loadingIndicator.Dispose();
				loadingIndicator = null;
			}

			if (loadingOverlay != null) {
				loadingOverlay.Dispose();
				loadingOverlay = null;
			}
		}
	}
}
