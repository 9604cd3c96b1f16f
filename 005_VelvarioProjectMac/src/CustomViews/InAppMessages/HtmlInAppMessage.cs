/*
 * Base class for in-app messages that render HTML in a WKWebView placed inside the current
 * document's embedded view. Execute checks CanShowMessage and sends ShowMessage to the main
 * thread. ShowMessage builds the web view from GetHtmlString plus a close button, lets the
 * subclass size itself and register handlers, then adds itself to the host. An injected script
 * posts the id of a clicked element, and DidReceiveScriptMessage runs the action registered under
 * that id. Close removes and disposes the view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Foundation;
using AppKit;
using WebKit;
using Velvario.InAppMessages.Core;
using ValdeTra.src.support.Tracking;
using SolroTro;

namespace Velvario.ProjectMac.CustomViews.InAppMessages;

public abstract class HtmlInAppMessage :
    NSView, IWKScriptMessageHandler, IInAppMessage
{
    WKWebView _webView;
    NSButton  _closeButton;
    bool      _isInitialized;

    private const string ClickHandlerMessageId = "clickHandler";
    
    /// <summary>
    /// Held weakly so a pending message does not keep the document alive; ShowMessage quietly does
    /// nothing once the document has been collected.
    /// </summary>
    private readonly WeakReference<MyDocument> _activeDocument;
    
    
    protected abstract void   SetupLayout(NSView hostView);
    protected abstract void   SetupCallbacks();
    protected abstract string GetHtmlString();

    /// <summary>
    /// Maps an HTML element id to its action. Registering the same id again replaces the earlier
    /// action, and ids with no entry are ignored.
    /// </summary>
    public readonly Dictionary<string, Action> ClickHandlersById = new();
    
    public HtmlInAppMessage()
    {
        WantsLayer      = true;
        // WantsLayer is set first so the view has a backing layer whose background can be colored.
        Layer.BackgroundColor = NSColor.White.CGColor;
        
        _activeDocument = new WeakReference<MyDocument>(MyDocument.CurrentDocument);
    }

    void InitializeWebView(string html)
    {
        var configuration        = new WKWebViewConfiguration();
        var userContentController = configuration.UserContentController;
        
        // The script posts to messageHandlers.clickHandler, so that name must equal
        // ClickHandlerMessageId registered on the next line.
        userContentController.AddUserScript(CreateClickHandlerScript());
        userContentController.AddScriptMessageHandler(this, ClickHandlerMessageId);

        // Bounds is still the initial size here because SetupLayout runs afterwards. The width and
        // height autoresizing lets the web view follow the later frame change.
        _webView = new WKWebView(Bounds, configuration) {
            AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
        };
        
        _webView.LoadHtmlString(html, null);
        AddSubview(_webView);
    }

    /// <summary>
    /// Runs at document end in every frame. e.target is the innermost element clicked, so a click
    /// on an id-less child of an element that has an id posts nothing and keeps its default
    /// behavior.
    /// </summary>
    static WKUserScript CreateClickHandlerScript() =>
        new (@"
                document.addEventListener('click', function(e) {
                    if (e.target && e.target.id) {
                        e.preventDefault();
                        e.stopPropagation();

                        window.webkit.messageHandlers.clickHandler.postMessage(e.target.id);
                    }
                });
            ",  WKUserScriptInjectionTime.AtDocumentEnd, forMainFrameOnly: false);

    NSButton CreateCloseButton()
    {
        // Flexible min-X and min-Y margins keep the button 6 points from the right and max-Y edges
        // as the frame grows. For example, in a 400×196 frame it ends at (370, 166).
        var btn = new NSButton {
            Title    = "×",
            Bordered = false,
            Font     = NSFont.SystemFontOfSize(16),
            Frame    = new (Bounds.Width - 30, Bounds.Height - 30, 24, 24),
            AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MinYMargin
        };
        
        btn.Activated += Button_Activated;

        return btn;
    }

    private void Button_Activated(object sender, EventArgs e)
    {
        // The subclass hook runs before Close disposes this view.
        OnCloseClicked();
        Close();
    }

    public void DidReceiveScriptMessage(WKUserContentController controller, WKScriptMessage message)
    {
        if ( message.Name == ClickHandlerMessageId ) {
            HandleClickHandlerMessage(message);
            return;
        }
    }

    void HandleClickHandlerMessage(WKScriptMessage message)
    {
        // A null or empty body is dropped, and a body with no registered id does nothing.
        string messageBody = message.Body?.ToString();
        if ( string.IsNullOrEmpty(messageBody) ){
            return;
        }

        if ( ClickHandlersById.TryGetValue(messageBody, out var userAction) ) {
            userAction?.Invoke();
        }
    }

    
    public virtual bool CanShowMessage() => true;

    public virtual void Execute()
    {
        // Marshals ShowMessage to the main thread because it creates and adds views.
        if ( ! CanShowMessage() || AppDelegate.Instance == null ) {
            return;
        }

        AppDelegate.Instance.InvokeOnMainThread(ShowMessage);
    }

    protected virtual void OnMessageShown() {}

    public void ShowMessage()
    {
        try {
            if ( ! _activeDocument.TryGetTarget(out MyDocument document) ) {
                return;
            }
            
            var hostView = document?.embeddedView ?? null;
            if ( hostView == null ) {
                return;
            }
            
            // Prevents adding the message to the same host twice.
            if ( Superview == hostView ) {
                return;
            }

            if ( ! _isInitialized ) {
                var html = GetHtmlString();
                InitializeWebView(html);
                _closeButton = CreateCloseButton();
                AddSubview(_closeButton);
            }

            // SetupLayout reads the host's frame, so it runs before the view is added. Callbacks
            // are registered again on each show, overwriting the same ids.
            SetupLayout(hostView);
            SetupCallbacks();
            
            hostView.AddSubview(this);
            OnMessageShown();
        }
        catch ( Exception ex ) {
            // Any failure while showing is reported to tracking and never reaches the caller.
            Tracking.TrackError(ex);
        }
    }

    public void Close()
    {
        RemoveFromSuperview();
        // After disposal this instance cannot be shown again; a new message must be created.
        Dispose();
    }

    protected virtual void OnCloseClicked() {}

    
    public void RegisterClickHandler(string elementId, Action eventHandler)
        => ClickHandlersById[elementId] = eventHandler;

    protected static string ReadHtmlFromProject(string file)
    {
        string result = null;
        
        var assembly   = typeof(AccountClient).GetTypeInfo().Assembly;
        // For example, "Onboarding.SaveYourProject.html" becomes
        // "SolroTro.src.InAppMessages.Onboarding.SaveYourProject.html". A missing resource yields
        // a null stream, and StreamReader then throws ArgumentNullException.
        var fileFullId = "SolroTro.src.InAppMessages." + file;
        
        using ( Stream stream = assembly.GetManifestResourceStream(fileFullId) ) {
            using ( StreamReader htmlReader = new (stream) ) {
                result = htmlReader.ReadToEnd();
            }
        }

        return result;
    }
}
