/*
 * Shows a window that lists team members loaded from UPSHelper in a sortable table, where the user
 * can add, open, edit or delete members. When given a set of emails, it instead lets the user tick
 * members and confirm with OK. AwakeFromNib wires the table to a TeamDataSource and a
 * TeamTableDelegate, then starts a background load. Each load fetches divisions, members and
 * global settings, builds view models, and hands them to the data source on the main thread before
 * re-sorting and reloading. The chosen sort descriptor is kept in a field so every reload keeps
 * the user's order, and ShowDialog runs the window in a modal session that ends when the window
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SolroTro;
using SolroTro.Funks;
using SolroTro.Models;
using static SolroTro.Models.GetTeamMembersInfoResponse;

namespace Velvario.ProjectMac.Unify.Team
{
    [Register("TeamDialog")]
    public class TeamDialog : NSWindowController
	{

        /// <summary>
        /// The ordering applied after each load. It starts ascending by email and is replaced by
        /// OnSortDescriptionChanged when the table's descriptors change.
        /// </summary>
        private NSSortDescriptor _sortDescriptor = new NSSortDescriptor("email", true);
        /// <summary>
        /// A non-null set puts the dialog in pick mode: the OK button is shown, rows carry check
        /// states, and these emails seed the checks on the first load.
        /// </summary>
        private System.Collections.Generic.HashSet<string> _checkedEmails;
        private bool _openAddTeamMember;

        /// <summary>
        /// Modal session handle, shared with the running flag by ShowDialog and WindowWillClose.
        /// </summary>
        private nint session;
        bool running;

        private TeamDataSource _teamDataSource;

        private bool _onlyEditors;

        public Action OKButtonWasPressed;

        public TeamDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }


        [Export("initWithCoder:")]
        public TeamDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the TeamDialog nib. openAddTeamMember opens the add dialog once the window loads,
        /// and onlyEditors keeps only members with the Editor role.
        /// </summary>
        public TeamDialog(bool openAddTeamMember = false, HashSet<string> checkedEmails = null, bool onlyEditors = false) : base("TeamDialog")
        {
            _openAddTeamMember = openAddTeamMember;
            _checkedEmails = checkedEmails;
            _onlyEditors = onlyEditors;
        }

        void Initialize()
        {

        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
			
            SetLoadingIndicators();
            SetTeamMembersTable();
            SetButtonActions();
            SetLanguage();

            // When the button's fitting width differs from its frame width, the title may not fit,
            // so the full title is also set as the tooltip.
            if (this.addNewMemberButton.FittingSize.Width != this.addNewMemberButton.Frame.Width)
                this.addNewMemberButton.ToolTip = this.addNewMemberButton.Title;

            if (_checkedEmails != null)
            {
                this.okButton.Hidden = false;
                // Moves the close button so its right edge sits 12 points left of the OK button,
                // keeping its size and vertical position.
                this.closeButton.Frame = new CGRect(this.okButton.Frame.X - 12 - this.closeButton.Frame.Width, this.closeButton.Frame.Y, this.closeButton.Frame.Width, this.closeButton.Frame.Height);
                openTeamMemberInfoButton.Hidden = true;
            }

            // The load runs off the main thread, and the UI updates inside it are marshalled back
            // with BeginInvokeOnMainThread or InvokeOnMainThread.
            Task.Run(async () =>
            {
                await LoadDataFromUPS();

            });



        }





        private async System.Threading.Tasks.Task LoadDataFromUPS()
        {


            // With no connection, an alert is shown on the main thread and nothing loads, so the
            // table keeps its current rows.
            if (!MacUtils.isInternetAvailable(true))
            {

                BeginInvokeOnMainThread(() =>
                {
                    var alert = new NSAlert()
                    {
                        MessageText = "You need internet connection for this option"
                    };
                    alert.RunModal();
                });
                return;
            }

            // The overlay is shown before loading and hidden in finally, so it clears even when
            // loading throws. Errors are shown as warnings and not rethrown.
            ToggleContentVisibility(true);

            try
            {
                await LoadTeamData();
            }
            catch (Exception ex)
            {
                BeginInvokeOnMainThread(() => ErrorHandler.ShowMessage(ex.Message, NSAlertStyle.Warning));
            }
            finally
            {
                ToggleContentVisibility(false);
            }
        }



        private async Task LoadTeamData()
        {

            await UPSHelper.Instance.FetchDivisions();
            await UPSHelper.Instance.FetchTeamMembersInfo();
            await UPSHelper.Instance.RefreshGlobalSettingsAsync();

            var currentDataSource = _teamDataSource.GetTeamMembers();

            // An empty current list marks the first load, when checks come from _checkedEmails
            // instead of from the previous rows.
            bool firstTime = currentDataSource.Length == 0;

            var dict = new Dictionary<string, bool?>();

            // Remembers each row's check state by email so that a reload keeps the user's ticks.
            if (_checkedEmails != null)
            {
                foreach (var item in currentDataSource)
                {
                    dict[item.TeamMemberInfo.Email] = item.IsChecked;
                }

            }


            // IsChecked is null outside pick mode. On the first load it is membership in
            // _checkedEmails; on later loads it is the remembered state, and members not seen
            // before default to checked. Example: with emails {a} and members a and b, the first
            // load gives a=true and b=false; a reload that adds c gives a=true, b=false and
            // c=true.
            var teamMembersList = UPSHelper.Instance.TeamMembersInfo.Select(m => new TeamMemberInfoViewModel()
            {
                TeamMemberInfo = m,
                IsChecked = _checkedEmails != null ? firstTime ? _checkedEmails.Contains(m.Email) : dict.ContainsKey(m.Email) ? dict[m.Email] : (bool?)true : null
            }).ToArray();

            // Filtering happens after the check states are built, so filtered-out members are
            // simply absent from the table.
            if (_onlyEditors)
                teamMembersList = teamMembersList.Where(m => m.TeamMemberInfo.Role == Roles.Editor).ToArray();

            this.InvokeOnMainThread(() =>
            {
                _teamDataSource.UpdateTeamMembersList(teamMembersList);
           
                // Re-sorts with the stored descriptor, because the fresh array arrives in
                // UPSHelper's order.
                SortTableData();
                teamMembersTableView.ReloadData();
            });
        }

        void SetTeamMembersTable()
        {
            // Starts with an empty array, so the row count is zero until the first load, which is
            // then treated as the first time.
            _teamDataSource = new TeamDataSource(new TeamMemberInfoViewModel[0])
            {
                OnSortDescriptorChanged = OnSortDescriptionChanged,
                OnEditTeamMember = EditTeamMember,
                OnDeleteTeamMember = DeleteTeamMember,
            };

            teamMembersTableView.DataSource = _teamDataSource;
            // The flag tells the delegate whether the table is in pick mode.
            teamMembersTableView.Delegate = new TeamTableDelegate(_teamDataSource, _checkedEmails != null);

            teamMembersTableView.DoubleClick += OnTableDoubleClick;

            SortTableData();

        }

        /// <summary>
        /// Applies _sortDescriptor to the data and sets it on the table, so the table's sort state
        /// matches the row order.
        /// </summary>
        private void SortTableData()
        {
            ToggleContentVisibility(true);
            var sortDescriptions = new[] { _sortDescriptor };
            _teamDataSource.Sort(sortDescriptions);
            teamMembersTableView.SortDescriptors = sortDescriptions;
            ToggleContentVisibility(false);
        }

        void ToggleContentVisibility(bool showLoading)
        {
            // Marshalled to the main thread because this is also called from the background load.
            BeginInvokeOnMainThread(() =>
            {
                loadingOverlay.Hidden = !showLoading;

                if (showLoading)
                    loadingIndicator.StartAnimation(this);
                else
                    loadingIndicator.StopAnimation(this);
            });


        }

        /// <summary>
        /// A double-click opens the selected row's member. With no selection, it shows the
        /// select-member message.
        /// </summary>
        void OnTableDoubleClick(object sender, EventArgs e)
        {
            ShowTeamMamberInformationDialog(null);
            return;


        }

        private void OnSortDescriptionChanged()
        {
            // Called by the data source after it has re-sorted. Only the first descriptor is kept,
            // matching what Sort reads.
            var newSortDescriptors = teamMembersTableView.SortDescriptors;
            _sortDescriptor = newSortDescriptors[0];
        }

        private void DeleteTeamMember(TeamMemberInfo teamMemberInfo)
        {


            if (!MacUtils.isInternetAvailable(true))
            {

                var alert = new NSAlert()
                {
                    MessageText = "You need internet connection for this option"
                };
                alert.RunModal();
                return;
            }

            // Only admins may delete; others get an informational message and nothing is removed.
            if (!UPSHelper.Instance.IsAdmin())
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_OnlyAdminMsg1"), NSAlertStyle.Informational);
                return;
            }


            var confirmationAlert = new NSAlert()
            {
                MessageText = AppDelegate.lang.ValueForKey("TgfDlg_ManageTeamMembers_DeleteConfirm").Replace("{email}", teamMemberInfo.Email)
            };
            // No is added first and Yes second, so NSAlertButtonReturn.Second means Yes.
            confirmationAlert.AddButton(MyDocument.GetRibbonText("kBool_no"));
            confirmationAlert.AddButton(MyDocument.GetRibbonText("kBool_yes"));


            if (confirmationAlert.RunModal() == (int)NSAlertButtonReturn.Second) // Yes was pressed
            {

                // After removal, the list reloads in a task that is not awaited, so this method
                // returns while the reload runs.
                UPSHelper.RemoveTeamMember(teamMemberInfo.Email);


                Task.Run(async () =>
                {
                    await LoadDataFromUPS();

                });

            }


        }

        private void EditTeamMember(TeamMemberInfo teamMemberInfo)
        {
            ShowTeamMamberInformationDialog(teamMemberInfo);

        }

        void SetButtonActions()
        {
            closeButton.Activated += (sender, e) =>
            {
                Close();
            };


            okButton.Activated += (sender, e) =>
            {
                OKButtonWasPressed?.Invoke();

                Close();
            };

            addNewMemberButton.Activated += (sender, e) =>
            {

                ShowAddTeamMember();

            };

            openTeamMemberInfoButton.Activated += (sender, e) =>
            {

                ShowTeamMamberInformationDialog();
            };

            this.helpButton.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunks.ManageTeam));
            };
        }

        void ShowAddTeamMember()
        {

            if (!MacUtils.isInternetAvailable(true))
            {

                var alert = new NSAlert()
                {
                    MessageText = "You need internet connection for this option"
                };
                alert.RunModal();
                return;
            }



            // A blank member with the default role is passed to TeamInformationDialog in add mode.
            var addNewTeamMember = new TeamMemberInfo
            {
                Email = string.Empty,
                Name = string.Empty,
                Role = TeamMemberInformationViewController.GetDefaultRole()
            };
            var addMemberDialog = new TeamInformationDialog(addNewTeamMember, true);
            // After an add, the table reloads first, and then the dialog's Options are saved to
            // the global settings.
            addMemberDialog.OnTeamMemberAdded += async () =>
            {
                await LoadDataFromUPS();
                await UPSHelper.Instance.SaveGlobalSettingsAsync(addMemberDialog.Options);
            };

            addMemberDialog.ShowDialog();
        }

        void ShowTeamMamberInformationDialog(TeamMemberInfo teamMemberInfo = null)
        {
            // Without an explicit member, the selected row is used. SelectedRow is -1 when nothing
            // is selected.
            if (teamMemberInfo == null)
            {
                if (teamMembersTableView.SelectedRow != -1)
                {
                    var tableItem = _teamDataSource.GetTeamMembers();
                    teamMemberInfo = tableItem[(int)teamMembersTableView.SelectedRow].TeamMemberInfo;
                }
                else
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kTeam_SelectMemberMsg"), NSAlertStyle.Informational);
                    return;
                }
            }

            var memberToEdit = new TeamInformationDialog(teamMemberInfo, false);
            memberToEdit.OnTeamMemberEdited += async () =>
            {
                await LoadDataFromUPS();
                await UPSHelper.Instance.SaveGlobalSettingsAsync(memberToEdit.Options);
            };

            memberToEdit.ShowDialog();
        }

        void SetLoadingIndicators()
        {
            loadingIndicator.UsesThreadedAnimation = true;
            // Sets the spinner to 25 by 25 points while keeping its origin.
            loadingIndicator.Frame = new CGRect(loadingIndicator.Frame.X, loadingIndicator.Frame.Y, 25, 25);

            loadingOverlay.WantsLayer = true;
            // The overlay gets a layer so it can draw a black-tinted background over the content
            // while loading.
            loadingOverlay.Layer.BackgroundColor = NSColor.FromRgba(0, 0, 0, 10).CGColor;
        }

        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kTeam_Title");
            addNewMemberButton.Title = MyDocument.GetRibbonText("TgfDlg_ManageTeamMembers_AddNewMember");
            openTeamMemberInfoButton.Title = MyDocument.GetRibbonText("kTeam_OpenTeamMemberInfo");
            closeButton.Title = MyDocument.GetRibbonText("kFile_Close");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");

            emailColumn.Title = MyDocument.GetRibbonText("TgfDlg_ManageTeamMembers_EmailAddress");
            roleColumn.Title = MyDocument.GetRibbonText("TgfDlg_ManageTeamMembers_Role");
            actionColumn.Title = MyDocument.GetRibbonText("TgfDlg_ManageTeamMembers_Actions");
        }

        /// <summary>
        /// Check states come from the data source's current rows, so the result reflects ticks made
        /// before the call.
        /// </summary>
        public System.Collections.Generic.List<TeamMemberInfo> GetCheckedTeamMembers()
        {
            return _teamDataSource.GetCheckedMembers();
        }

        public void ShowDialog()
        {
            running = true;
            Window.Center();
            // Each loop pass runs one modal session step and then the current run loop. The loop
            // ends once WindowWillClose clears running and the session no longer reports
            // Continues, after which the session is ended.
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            int response = (int)NSRunResponse.Continues;
            while (running || response == (int)NSRunResponse.Continues)
            {
                response = (int)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }


        /// <summary>
        /// Clearing running lets ShowDialog's loop stop, and StopModal is also requested.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {


            running = false;
            NSApplication.SharedApplication.StopModal();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            // The flag is cleared first so the add dialog opens only on this first load of the
            // window.
            if (_openAddTeamMember)
            {
                _openAddTeamMember = false;
                ShowAddTeamMember();
            }
        }

        [Outlet]
        AppKit.NSTableColumn actionColumn { get; set; }

        [Outlet]
        AppKit.NSButton addNewMemberButton { get; set; }

        [Outlet]
        AppKit.NSButton closeButton { get; set; }

        [Outlet]
        AppKit.NSTableColumn emailColumn { get; set; }

        [Outlet]
        AppKit.NSButton helpButton { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator loadingIndicator { get; set; }

        [Outlet]
        AppKit.NSView loadingOverlay { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSButton openTeamMemberInfoButton { get; set; }

        [Outlet]
        AppKit.NSTableColumn roleColumn { get; set; }

        [Outlet]
        AppKit.NSTableView teamMembersTableView { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null, skipping any that are already null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (emailColumn != null)
            {
                emailColumn.Dispose();
                emailColumn = null;
            }

            if (roleColumn != null)
            {
                roleColumn.Dispose();
                roleColumn = null;
            }

            if (actionColumn != null)
            {
                actionColumn.Dispose();
                actionColumn = null;
            }

            if (addNewMemberButton != null)
            {
                addNewMemberButton.Dispose();
                addNewMemberButton = null;
            }

            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (loadingIndicator != null)
            {
                loadingIndicator.Dispose();
                loadingIndicator = null;
            }

            if (loadingOverlay != null)
            {
                loadingOverlay.Dispose();
                loadingOverlay = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (openTeamMemberInfoButton != null)
            {
                openTeamMemberInfoButton.Dispose();
                openTeamMemberInfoButton = null;
            }

            if (teamMembersTableView != null)
            {
                teamMembersTableView.Dispose();
                teamMembersTableView = null;
            }
        }
    }









}
