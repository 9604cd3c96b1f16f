/*
 * Runs the template search page. Pressing Enter in the search field reads the query and shows the
 * loading panel. It then asks the shared online client for matches and shows either the results
 * collection or the no-results panel. Results go to the collection view, which builds one box per
 * match, and each box then gets its thumbnail from a process-wide cache or from a download on its
 * own task. The loading and no-results panels are built in code when the nib wakes and start
 * hidden. The collection's document is copied from BackStageView at that moment, so that property
 * has to be set by then or the boxes get a null document.
 */
using System.Net.Http;
using Foundation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Exceptionless;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Newtonsoft.Json;
using ObjCRuntime;
using System.Threading.Tasks;
using SolroTro;
using SolroTro.Models.OnlineTemplates;

namespace Velvario.ProjectMac.CustomViews.SearchTemplatesPage
{
    [Register ("SearchTemplatesPageController")]
    public partial class SearchTemplatesPageController : NSViewController
    {
        /// <summary>
        /// Shared by every controller instance; both searches and image downloads go through this
        /// one client.
        /// </summary>
        private static readonly OnlineTemplatesClient OnlineTemplatesClient = new OnlineTemplatesClient();
        /// <summary>
        /// Maps an image URL to its decoded image for the life of the process and across instances,
        /// so running a search again reuses thumbnails already fetched.
        /// </summary>
        private static readonly ConcurrentDictionary<string, NSImage> DownloadImageCache = new ConcurrentDictionary<string, NSImage>();

        public SearchTemplatesPageController (NativeHandle handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SearchTemplatesPageController (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        public SearchTemplatesPageController () : base ("SearchTemplatesPage", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize ()
        {
        }

        /// <summary>
        /// Hides the base View behind the page's own type; the cast throws if the loaded view is
        /// not a SearchTemplatesPage.
        /// </summary>
        public new SearchTemplatesPage View {
            get {
                return (SearchTemplatesPage)base.View;
            }
        }

        public BackStageView BackStageView { get; set; }

        /// <summary>
        /// Reads and writes the search field directly, so the outlets must be connected before this
        /// is used.
        /// </summary>
        public string SearchText {
            get => searchTextField.StringValue;
            set => searchTextField.StringValue = value;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Scales the bundled arrow image to 35 by 25 points for the button.
            backButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/left_arrow_back.png").CGImage, new CGSize(35, 25));
            backButton.AttributedTitle = new NSAttributedString("Back", null, AppDelegate.themeColor);
            backButton.Activated += (sender, e) =>
            {
                // Null-conditional, so a click before BackStageView is assigned does nothing.
                BackStageView?.SelectBackstagePage(BackStagePage.New);
            };

            // The handler is async, so the UI thread is not blocked while the request runs.
            searchTextField.EnterAction += async () => { await SearchTemplates(); };

            InitLoadingView();
            InitNoResultsView();
            collectionView.Document = BackStageView?.MyDocument;
        }

        public async Task SearchTemplates()
        {
            // Captured before the await, so the request uses the text as it was when the search
            // began.
            var query = SearchText;
            ShowLoadingSearching();

            await Search(query);
        }

        private async Task Search(string text)
        {
            // A failed search or a null result is treated as no results so the spinner is hidden.
            List<SearchResponseModel> result = null;
            try
            {
                result = await OnlineTemplatesClient.Search(new SearchRequestModel() { Query = text });
            }
            catch (Exception)
            {
                result = null;
            }

            // An empty list is handled like a failure, so the no-results panel is shown.
            if (result != null && result.Count > 0)
            {
                ShowTemplatesCollectionView();
                PopulateTemplatesCollection(result);
            }
            else
            {
                ShowNoResultsView();
            }
        }

        private void PopulateTemplatesCollection(List<SearchResponseModel> list)
        {
            // Assigning the data source makes the collection view discard its old boxes and build
            // new ones, so Items already holds the fresh boxes by the next line.
            collectionView.DataSource = list;
            foreach (var item in collectionView.Items)
            {
                // Each box's thumbnail is fetched on its own and scaled to 200 by 160 points when
                // it arrives; DownloadImage turns errors into a bundled placeholder image.
                async void Task()
                {
                    var image = await DownloadImage(item.ImageUrl);
                    item.Image = new NSImage(image.CGImage, new CGSize(200, 160));

                }

                // Started on a thread-pool task, so the loop waits for no download and the boxes
                // fill in as their images arrive.
                new System.Threading.Tasks.Task(Task).Start();
            }
        }

        /// <summary>
        /// Checks the cache first; otherwise it downloads the bytes, decodes them into an NSImage
        /// and stores it under the URL. Any exception, whether from the download, from decoding or
        /// from a null URL used as the dictionary key, returns the bundled placeholder instead.
        /// That placeholder is not cached, so a failed URL is tried again on the next search.
        /// </summary>
        public static async Task<NSImage> DownloadImage(string url)
        {
            try
            {
                if (DownloadImageCache.ContainsKey(url))
                {
                    return DownloadImageCache[url];
                }

                var memoryStream = await OnlineTemplatesClient.DownloadImage(url);

                var returnValue = new NSImage(NSData.FromArray(memoryStream.ToArray()));
                // The bytes were already copied into the NSData, so the stream can be released
                // before caching.
                memoryStream.Dispose();

                DownloadImageCache[url] = returnValue;

                return returnValue;
            }
            catch (Exception)
            {
                return MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Commercial Construction.png");
            }
        }

        /// <summary>
        /// Builds the searching panel once: a 64-point spinner centered horizontally 50 points up,
        /// above a 400 by 40 caption at the bottom left. For a 400-point-wide panel the spinner's x
        /// is 400 / 2 - 32 = 168, which puts its center at 200.
        /// </summary>
        private void InitLoadingView()
        {
            var loadingSpinner = new NSProgressIndicator
            {
                Style = NSProgressIndicatorStyle.Spinning
            };
            loadingSpinner.SetFrameOrigin(
                new CGPoint(loadingView.Frame.Width / 2 - 32, 50));
            loadingSpinner.SetFrameSize(new CGSize(64, 64));
            var text = new NSTextField();
            text.SetFrameOrigin(new CGPoint(0, 0));
            text.SetFrameSize(new CGSize(400, 40));
            text.Alignment = NSTextAlignment.Center;
            text.Editable = false;
            text.Bordered = false;
            var attributes = new NSStringAttributes
            {
                Font = MacUtils.getFont("Segoe UI", 11, false, false, false),
                ParagraphStyle = new NSMutableParagraphStyle{ Alignment = NSTextAlignment.Center }
            };
            text.AttributedStringValue = new NSAttributedString("Searching thousands of online templates...", attributes);
            loadingView.AddSubview(loadingSpinner);
            loadingView.AddSubview(text);
            // The spinner animates from the start and never stops; hiding or showing the panel
            // decides whether it is seen.
            loadingSpinner.StartAnimation(this.loadingView);
            loadingView.Hidden = true;
        }

        /// <summary>
        /// Stacks four read-only labels from top to bottom at y 75, 50, 25 and 0. The last two are
        /// indented 30 points as items under the "To broaden your search" line. The first label
        /// passes true as its first font flag, unlike the other three.
        /// </summary>
        private void InitNoResultsView()
        {
            var noResultsText = new NSTextField(new CGRect(new CGPoint(0, 75), new CGSize(500, 24)))
            {
                Editable = false,
                Bordered = false
            };
            var noResultsTextAttributes = new NSStringAttributes
            {
                Font = MacUtils.getFont("Segoe UI", 10, true, false, false),
                ParagraphStyle = new NSMutableParagraphStyle{ Alignment = NSTextAlignment.Left }
            };
            noResultsText.AttributedStringValue = new NSAttributedString(
                "We couldn't find any templates that matched what you were looking for.",
                noResultsTextAttributes);

            var noResultsText1 = new NSTextField(new CGRect(new CGPoint(0, 50), new CGSize(340, 24)))
            {
                Editable = false,
                Bordered = false
            };
            var noResultsText1Attributes = new NSStringAttributes
            {
                Font = MacUtils.getFont("Segoe UI", 10, false, false, false),
                ParagraphStyle = new NSMutableParagraphStyle{ Alignment = NSTextAlignment.Left }
            };
            noResultsText1.AttributedStringValue = new NSAttributedString(
                "To broaden your search:",
                noResultsText1Attributes);

            var noResultsText2 = new NSTextField(new CGRect(new CGPoint(30, 25), new CGSize(340, 24)))
            {
                Editable = false,
                Bordered = false
            };
            var noResultsText2Attributes = new NSStringAttributes
            {
                Font = MacUtils.getFont("Segoe UI", 10, false, false, false),
                ParagraphStyle = new NSMutableParagraphStyle{ Alignment = NSTextAlignment.Left }
            };
            noResultsText2.AttributedStringValue = new NSAttributedString(
                "Try another phrase",
                noResultsText2Attributes);

            var noResultsText3 = new NSTextField(new CGRect(new CGPoint(30, 0), new CGSize(340, 24)))
            {
                Editable = false,
                Bordered = false
            };
            var noResultsText3Attributes = new NSStringAttributes
            {
                Font = MacUtils.getFont("Segoe UI", 10, false, false, false),
                ParagraphStyle = new NSMutableParagraphStyle{ Alignment = NSTextAlignment.Left }
            };
            noResultsText3.AttributedStringValue = new NSAttributedString(
                "Check your spelling",
                noResultsText3Attributes);

            noResultsView.AddSubview(noResultsText);
            noResultsView.AddSubview(noResultsText1);
            noResultsView.AddSubview(noResultsText2);
            noResultsView.AddSubview(noResultsText3);
            noResultsView.Hidden = true;
        }

        /// <summary>
        /// Each Show method sets all three panels so that exactly one is visible; the null checks
        /// let them run even when an outlet is not connected.
        /// </summary>
        private void ShowLoadingSearching()
        {
            if (loadingView != null)
            {
                loadingView.Hidden = false;
            }
            if (noResultsView != null)
            {
                noResultsView.Hidden = true;
            }
            if (collectionView != null)
            {
                collectionView.Hidden = true;
            }
        }

        /// <summary>
        /// Used both for a failed search and for an empty result.
        /// </summary>
        private void ShowNoResultsView()
        {
            if (noResultsView != null)
            {
                noResultsView.Hidden = false;
            }
            if (loadingView != null)
            {
                loadingView.Hidden = true;
            }
            if (collectionView != null)
            {
                collectionView.Hidden = true;
            }
        }

        private void ShowTemplatesCollectionView()
        {
            if (collectionView != null)
            {
                collectionView.Hidden = false;
            }
            if (loadingView != null)
            {
                loadingView.Hidden = true;
            }
            if (noResultsView != null)
            {
                noResultsView.Hidden = true;
            }
        }
    }
}
