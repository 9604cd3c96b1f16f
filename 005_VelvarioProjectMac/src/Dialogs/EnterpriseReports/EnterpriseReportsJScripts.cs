/*
 * Holds the JavaScript the designer dialog injects into its web view. A configuration script,
 * added at document start, routes the page's print and image-insert actions to native message
 * handlers and overrides delete keys. A pair of before- and after-print scripts switch the
 * embedded designer into and out of print layout. A builder returns a script that passes an image
 * data URI to the host frame. All the scripts assume a first frame that hosts the designer, with
 * the designer itself in that frame's first frame.
 */
namespace Velvario.ProjectMac.Dialogs.EnterpriseReports
{
    public static class EnterpriseReportsJScripts
    {
        /// <summary>
        /// Replaces window.print in the top page and in the inner designer frame, so printing posts
        /// 'OnWindowPrint' and the native print sheet handles it. A click on the element with id
        /// imageInput posts 'OnWindowInsertImage'. Backspace (8) and Delete (46) keep their normal
        /// editing inside a focused Textbox. Otherwise the browser default is cancelled, and the
        /// focused element is deleted only when the designer is editable, deletion is allowed and
        /// an element is focused.
        /// </summary>
        public const string ConfigurationScriptscript =
            @"

                document.addEventListener('DOMContentLoaded', function() {
    
                    window.print = function() {
                        window.webkit.messageHandlers.print.postMessage('OnWindowPrint');
                    };
    
                    const printHandler = window.print;
                    const erHostIframe = window.frames[0];

                    erHostIframe.onload = function() {
                        const mainIframe = erHostIframe.window.frames[0];
                        mainIframe.window.print = printHandler;
                        mainIframe.window.focus();
                        const fileInput = erHostIframe.window.document.getElementById('imageInput');
                        if (fileInput) {
                            fileInput.addEventListener('click', function() {
                                window.webkit.messageHandlers.click.postMessage('OnWindowInsertImage');
                            });
                        }

                      mainIframe.window.addEventListener('keydown', function(event) {
                        var keyId = event.keyCode;
                        if (keyId === 8 || keyId === 46) {

                            const _erHostIframe = window.frames[0];
                            const _mainIframe = _erHostIframe.window.frames[0];
                            console.log('mainIframe.window.ReportDesigner:', _mainIframe.window.ReportDesigner);

                            const selectedVisualElement = _mainIframe.window.ReportDesigner.State.FocusedElementGuid;
                            if (selectedVisualElement !== null) {
                                const element = _mainIframe.window.ReportDesigner.State.VisualElementsByGuid.get(selectedVisualElement);
                                if (element !== null && element.GetType() === 'Textbox') {
                                    return;
                                }
                            }

                            event.preventDefault();

                            if (_mainIframe.window.ReportDesigner.Config.IsEditable === false) {
                                return;
                            }

                            if (!_mainIframe.window.ReportDesigner.CanDeleteVisualElement()) {
                                return;
                            }

                            var guid = _mainIframe.window.ReportDesigner.State.FocusedElementGuid;
                            if (guid == null) {
                                return;
                            }

                            _mainIframe.window.ReportDesigner.DeleteVisualElement(guid);
                        }
                      });
                    }
            });";
        /// <summary>
        /// Fixes the body at 1250 × 1700 pixels, gives the designer container the full height, and
        /// calls OnPrinting(true). It is evaluated just before the print sheet opens.
        /// </summary>
        public const string OnBeforePrintingScript =
        @"

                    function setBodySize(width, height) {
                        document.body.style.width = width + 'px';
                        document.body.style.height = height + 'px';
                    }

                    setBodySize(1250, 1700);

                    function HideEnterpriseReportsDesignerHeader() {
                        const _erHostIframe = window.frames[0];
                        const _designerContainer = _erHostIframe.window.document.getElementById('designer-container');
                        _designerContainer.style.height = '100%';
                    }

                    function CallOnBeforePrinting() {
                        HideEnterpriseReportsDesignerHeader();

                        const _erHostIframe = window.frames[0];
                        const _mainIframe = _erHostIframe.window.frames[0];

                        _mainIframe.window.ReportDesigner.OnPrinting(true);
                    }

                    CallOnBeforePrinting();";
        /// <summary>
        /// Undoes the print layout after the sheet finishes. It gives the container back its
        /// calc(100vh - 150px) height and calls OnPrinting(false). It does not reset the body size.
        /// </summary>
        public const string OnAfterPrintingScript = @"

                    function ShowEnterpriseReportsDesignerHeader() {
                        const _erHostIframe = window.frames[0];
                        const _designerContainer = _erHostIframe.window.document.getElementById('designer-container');
                        _designerContainer.style.height = 'calc(100vh - 150px)';
                    }

                    function CallOnAfterPrinting() {
                        ShowEnterpriseReportsDesignerHeader();

                        const _erHostIframe = window.frames[0];
                        const _mainIframe = _erHostIframe.window.frames[0];

                        _mainIframe.window.ReportDesigner.OnPrinting(false);
                    }

                    CallOnAfterPrinting();";
        /// <summary>
        /// The data URI is placed between single quotes as is, so the value must not contain a
        /// quote or backslash. Base64 data URIs have neither.
        /// </summary>
        public static string CreateInsertImageScript(string dataImg)
        {
            return $" var erHostIframe = window.frames[0]; erHostIframe.InsertImage('{dataImg}');";
        }
    }
}
