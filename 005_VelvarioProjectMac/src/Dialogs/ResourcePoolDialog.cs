/*
 * Shows a modal grid of pool resources (name, email, selected mark) and merges the marked rows
 * into the project file, either importing them or first exporting them as organization members.
 * The constructor only stores the file, pool, client and document. ShowDialog must be the call
 * that first loads the window, because AwakeFromNib builds the grid and hooks the buttons only
 * when _running is already true. OK reads the marked rows and validates them with MergePoolCheck.
 * In export mode it then sends them to the server before merging; in import mode it merges
 * directly and flags the document as changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.Dialogs {
	[Register ("ResourcePoolDialog")]
	public class ResourcePoolDialog : NSWindowController {
		#region constructors
		public ResourcePoolDialog (ObjCRuntime.NativeHandle handle) : base (handle) => Initialize ();

		[Export ("initWithCoder:")]
		public ResourcePoolDialog (NSCoder coder) : base (coder) => Initialize ();

		void Initialize () {
		}
		#endregion

		#region Filds
		MPPFile _file;
		List<PoolResource> _pool;
		/// <summary>
		/// True for export, where only the email column is editable; false for import, where only
		/// the name column is editable.
		/// </summary>
		bool _export;
		/// <summary>
		/// Rows marked in the grid at the last OK click, as built by GetGridData.
		/// </summary>
		List<PoolResource> _list;
		/// <summary>
		/// Style applied only to the checkmark cells in the third column.
		/// </summary>
		readonly TextStyle _textStyle = new TextStyle ("Verdana", 8, 0, 16, 1, false, false, false);
		SolroTro.MembersClient _client;
		MyDocument _document;
		/// <summary>
		/// Set to true only after a successful import; it stays false on export, on a failed check
		/// and on cancel.
		/// </summary>
		public bool SwitchToResourceSheetAndFill = false;
		private nint _session;
		private bool _running;
		#endregion

		#region Outlets
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		EditableGrid resourceGrid { get; set; }

		void ReleaseDesignerOutlets () {
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (resourceGrid != null) {
				resourceGrid.Dispose ();
				resourceGrid = null;
			}
		}
		#endregion

		#region Constructor
		public ResourcePoolDialog (MPPFile file, List<PoolResource> pool, SolroTro.MembersClient client, MyDocument document, bool export = false) : base ("ResourcePoolDialog") {
			this._file = file;
			this._pool = pool;
			this._client = client;
			this._export = export;
			this._document = document;
		}
		#endregion

		public override void WindowDidLoad () {
			base.WindowDidLoad ();
			ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened (GetType ().Name);
		}
		public override void AwakeFromNib () {
			base.AwakeFromNib ();

			// Setup runs only when ShowDialog has set _running before touching Window; if the nib
			// loads any other way, the grid stays empty and the buttons have no handlers.
			if (_running == false)
				return;

			SetLanguage ();
			SetupGrid ();

			okButton.Activated += OkButtonClicked;
			cancelButton.Activated += (sender, e) => Close ();
		}
		void SetupGrid () {
			this.resourceGrid.CanEdit = true;
			this.resourceGrid.canReorderRowsByDraggingColumn = -1;
			this.resourceGrid.canResizeColumns = false;
			this.resourceGrid.canReorderColumns = false;
			this.resourceGrid.canSelectCells = true;
			this.resourceGrid.canSelectColumns = false;
			this.resourceGrid.canSelectMultipleCells = false;
			this.resourceGrid.trailingEmptyRowsCount = 0;
			this.resourceGrid.parentFile = _file;

			this.resourceGrid.gridContent = new List<List<GridCellViewModelPackage>>();
			this.resourceGrid.headerContent = new List<GridCellViewModelPackage>();
			var column1 = new GridCellViewModelPackage () { text = AppDelegate.lang.ValueForKey ("kResourceFieldColumn_ResourceName"), width = 220, dataType = MPPFieldType.STRING, isEditable = !_export };
			var column2 = new GridCellViewModelPackage () { text = AppDelegate.lang.ValueForKey ("kResourceInfo_Email"), width = 220, dataType = MPPFieldType.STRING, isEditable = _export };
			// The third column holds the selection mark as a boolean cell with an empty header,
			// and it is editable in both modes.
			var column3 = new GridCellViewModelPackage () { text = "", dataType = MPPFieldType.MPPBool, isEditable = true, wraps = true, textAlignment = 2, width = 50 };
			this.resourceGrid.RowHeight = 26;
			this.resourceGrid.headerContent.Add (column1);
			this.resourceGrid.headerContent.Add (column2);
			this.resourceGrid.headerContent.Add (column3);
			this.resourceGrid.headerHeight = 22;

			InitializeCellValues ();
			this.resourceGrid.Populate ();
		}
		void InitializeCellValues () {
			foreach (var pool in this._pool) {
				List<GridCellViewModelPackage> newRow = new List<GridCellViewModelPackage> ();
				// Each pool entry becomes three cells in header order, and every cell keeps a
				// reference to its PoolResource through mppItem.
				for (int j = 0; j < 3; j++) {
					var cell = new GridCellViewModelPackage ();
					cell.mppItem = pool;
					newRow.Add (cell);

					switch (j) {
						case 0:
							cell.text = pool.Name;
							cell.isEditable = !this._export;
							break;
						case 1:
							cell.text = pool.Email;
							cell.isEditable = this._export;
							break;
						case 2:
							cell.textStyle = _textStyle;
							cell.textAlignment = 2;
							cell.dataType = MPPFieldType.MPPBool;

							// A selected resource shows "✓" and an unselected one shows an empty
							// string, which GetGridData treats as not chosen.
							cell.text = pool.Selected ? "✓" : string.Empty;
							cell.isEditable = true;
							break;
						default:
							break;
					}
				}
				this.resourceGrid.gridContent.Add (newRow);
			}
		}

		#region Methods
		public List<PoolResource> GetGridData () {
			List<PoolResource> res = new List<PoolResource> ();
			for (int i = 0; i < resourceGrid.gridContent.Count; i++) {
				var row = resourceGrid.gridContent [i];
				// Only marked rows are returned. Each one becomes a new PoolResource built from
				// the current name and email texts with the selected flag true, so edits made in
				// the grid carry over.
				if (row [2].text == string.Empty)
					continue;
				PoolResource resource = new PoolResource (row [0].text, row [1].text, true);
				res.Add (resource);
			}
			return res;
		}
		void SetLanguage () {
			this.Window.Title = MyDocument.GetRibbonItemText (this._export ? "kResource_Export" : "kResource_Import", 15);
			this.okButton.Title = MyDocument.GetRibbonItemText (this._export ? "kExport_Export" : "kImportExport_Import", 15);
			this.cancelButton.Title = MyDocument.GetRibbonItemText ("kCancel", 15);
		}
		void OkButtonClicked (object sender, EventArgs e) {
			this._list = GetGridData ();
			string check = String.Empty;
			// Maps a failed merge check to a message key. Format uses one key in both modes, while
			// Empty and Duplicate differ by mode; any other result leaves check empty and the
			// merge goes ahead.
			switch (this._file.MergePoolCheck (this._list, this._export)) {
				case MPPFile.MergePoolCheckResult.Format:
					check = "kResource_Export_CheckFormat";
					break;
				case MPPFile.MergePoolCheckResult.Empty:
					check = this._export ? "kResource_Export_CheckEmpty" : "kResource_Import_CheckEmpty";
					break;
				case MPPFile.MergePoolCheckResult.Duplicate:
					check = this._export ? "kResource_Export_CheckDuplicate" : "kResource_Import_CheckDuplicate";
					break;
				default:
					break;
			}

			if (check != String.Empty) {
				ErrorHandler.ShowMessage (AppDelegate.lang.ValueForKey (check), NSAlertStyle.Informational);
				return;
			}

			if (this._export) {
				SolroTro.MembersResponse response;
				try {
					// Any exception during the request becomes a null response, which shows the
					// generic server message below.
					var members = this._list.Select (m => new SolroTro.MembersResponse.MemberModel {
						Email = m.Email,
						Name = m.Name
					}).ToList ();
					response = this._client.AddOrganizationMembers (new SolroTro.MembersRequest {
						Email = UPSHelper.Instance.Email,
						Token = UPSHelper.Instance.Token,
						InsertList = members
					});
				} catch (Exception) {
					response = null;
				}

				if (response == null) {
					ErrorHandler.ShowMessage (AppDelegate.lang.ValueForKey ("kTgf_ImportTeamMembers_Server"), NSAlertStyle.Informational);
					return;
				}
				// A non-empty MessageKey from the server is shown as a localized message, with
				// "%1" replaced by MessageParam when one is given, and the pool is not merged.
				if (!string.IsNullOrEmpty (response.MessageKey)) {
					string msg = AppDelegate.lang.ValueForKey (response.MessageKey);
					if (!string.IsNullOrEmpty (response.MessageParam))
						msg = msg.Replace ("%1", response.MessageParam);

					ErrorHandler.ShowMessage (msg, NSAlertStyle.Informational);
					return;
				}

				// The pool is merged into the file only after the server has answered without a
				// message key.
				this._file.MergePool (this._list, true);
				ErrorHandler.ShowMessage (AppDelegate.lang.ValueForKey ("kTgf_ExportTeamMembers_Success"), NSAlertStyle.Informational);
			} else {
				this._file.MergePool (this._list, false);
				this.SwitchToResourceSheetAndFill = true;
				this._document.ChangesWereMade = true;

			}

			Close ();
		}
		#endregion

		public void ShowDialog () {
			_running = true;
			// Accessing Window here loads the nib, so AwakeFromNib already sees _running as true.
			_session = NSApplication.SharedApplication.BeginModalSession (Window);
			// Any other return from RunModalSession ends the loop.
			nint response = (int)NSModalResponse.Continue;
			// Steps the modal session until WindowWillClose clears _running or a step returns
			// anything other than Continue; the session is ended in both cases.
			while (_running && response == (int)NSModalResponse.Continue) {
				response = NSApplication.SharedApplication.RunModalSession (_session);
				NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
			}
			NSApplication.SharedApplication.EndModalSession (_session);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification) {
			// Clearing _running ends the ShowDialog loop whenever the window closes, whether by
			// OK, by Cancel or by the title bar.
			NSApplication.SharedApplication.StopModal ();
			_running = false;
		}
	}
}
