/*
 * Shows a modal window that asks the user whether to sign in to a SharePoint site or a SharePoint
 * task list. The caller invokes showDialog, which blocks in a modal loop until the window closes.
 * Either button records its choice in Type, closes the window and then sets LocationWasChosen.
 * Closing the window by any means ends the modal loop through WindowWillClose. After showDialog
 * returns, the caller should read Type only if LocationWasChosen is true.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.src.support;
using Tracking = ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs
{
	[Register ("SharepointLocationChooser")]
	public class SharepointLocationChooser : NSWindowController
	{
		/// <summary>
		/// Keeps its default value unless one of the two buttons was clicked.
		/// </summary>
		public SharePointLocationType Type;
		/// <summary>
		/// Stays false if the window is closed without using either button.
		/// </summary>
		public bool LocationWasChosen = false;


		public SharepointLocationChooser (NativeHandle handle) : base (handle)
		{
			this.Initialize ();
		}

		public SharepointLocationChooser() : base("SharepointLocationChooser")
		{
		}

		[Export("initWithCoder:")]
		public SharepointLocationChooser(NSCoder coder) : base(coder)
		{
			this.Initialize();
		}

		void Initialize ()
		{
		}

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			Tracking.Tracking.Track_DialogOpened (GetType().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			SetLanguage ();

			sharePointTaskListButton.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/sharepoint_taskListTransparent.png");
			sharePointOnlineButton.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/sharepoint_site.png");

			// Handlers are attached here because the outlet buttons only exist once the nib has
			// loaded.
			sharePointTaskListButton.Activated += (sender, e) => this.SharepointTaskListButtonActivated(sender, e);
			sharePointOnlineButton.Activated += (sender, e) => this.SharepointSiteButtonActivated(sender, e);

			// The view must be layer-backed before its Layer can take a background colour.
			parentView.WantsLayer = true;
			parentView.Layer.BackgroundColor = NSColor.White.CGColor;
		}

		public void SetLanguage()
		{
			Window.Title = AppDelegate.lang.HPVDictionary ["kSharePoint_ChooseLocationType"].ToString();
			messageLabel.StringValue = AppDelegate.lang.HPVDictionary ["kSharePoint_WhatSignIn"].ToString();
			sharePointTaskListButton.Title = AppDelegate.lang.HPVDictionary ["kSharePointTaskList"].ToString();
			sharePointOnlineButton.Title = AppDelegate.lang.HPVDictionary ["kSharePoint_Site"].ToString();
		}

		void SharepointSiteButtonActivated(Object sender, EventArgs e)
		{
			Type = SharePointLocationType.Site;
			this.Close ();
			// The caller still sees this value because StopModal ends the modal loop only after
			// the current event has been handled.
			LocationWasChosen = true;
		}

		void SharepointTaskListButtonActivated(Object sender, EventArgs e)
		{
			Type = SharePointLocationType.TaskList;
			this.Close ();
			LocationWasChosen = true;
		}

		public void showDialog()
		{
			// Blocks until WindowWillClose calls StopModal, then hides the window.
			NSApplication.SharedApplication.RunModalForWindow (this.Window);
			Window.OrderOut (this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Ends the RunModalForWindow call in showDialog, whether the window was closed by a
			// button or by its close control.
			NSApplication.SharedApplication.StopModal();
		}

		[Outlet]
		NSTextField messageLabel { get; set; }

		[Outlet]
		NSView parentView { get; set; }

		[Outlet]
		LockableButton sharePointOnlineButton { get; set; }

		[Outlet]
		LockableButton sharePointTaskListButton { get; set; }

		/// <summary>
		/// Each connected outlet is disposed and then set to null, so a later call skips it.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (sharePointOnlineButton != null) {
				sharePointOnlineButton.Dispose ();
				sharePointOnlineButton = null;
			}

			if (sharePointTaskListButton != null) {
				sharePointTaskListButton.Dispose ();
				sharePointTaskListButton = null;
			}

			if (messageLabel != null) {
				messageLabel.Dispose ();
				messageLabel = null;
			}

			if (parentView != null) {
				parentView.Dispose ();
				parentView = null;
			}
		}
	}
}
