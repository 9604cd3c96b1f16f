/*
 * Provides static helpers for the Mac app: cached font and icon lookup, image tinting, mirroring
 * and view snapshots, conversions between Cocoa and .NET types (cookies, dates, colors,
 * NSDictionary and NSArray trees), URL opening, reachability checks and process-wide culture
 * setup. Shared state lives only in static fields: a font cache, one image cache used by bundle
 * loading and both tinting methods, and a cached online flag. Tinting runs from bundle load to
 * colored copy to an optional mirror, and each step stores its result under its own key, so
 * repeated calls return the same NSImage instance. RefreshCultureInfo is the public entry for
 * culture setup and hands over to SetCultureFromCountry when the locale identifier does not map
 * cleanly.
 */
using AppKit;
using System;
using System.Collections.Generic;
using Foundation;
using CoreGraphics;
using System.Net;
using SystemConfiguration;
using System.Drawing;
using System.Text.RegularExpressions;
using Velvario.ProjectMac.Dialogs.TGF;
using ValdeTra.Mpp;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using ValdeTra.src.util;
using ValdeTra.src.support.Tracking;
using System.Security.Cryptography;
namespace Velvario.ProjectMac
{
  public static class MacUtils
    {
        /// <summary>
        /// Marks each open document whose cloud consumer matches cloudName, ignoring case, as
        /// unlinked. Because &amp;&amp; binds tighter than ||, a document matches either by equal
        /// name or when both names begin with "onedrive", so unlinking "OneDrive" also unlinks a
        /// document whose consumer is "onedrivebusiness".
        /// </summary>
        public static void UnlinkDocumentsForCloud(string cloudName)
        {
            cloudName = cloudName.ToLower();
            var documents = ((MyDocumentController)NSDocumentController.SharedDocumentController).Documents;
            foreach (MyDocument document in documents)
            {
                if (document.fileLocation.cloudConsumer.ToLower().Equals(cloudName) || document.fileLocation.cloudConsumer.ToLower().StartsWith("onedrive") && cloudName.StartsWith("onedrive"))
                {
                    document.fileLocation.cloudConsumer = Constants.CLOUD_CONSUMER_UNLINKED;
                }

            }
        }
    
        /// <summary>
        /// Fonts stay cached for the process lifetime. The key uses the requested family and size
        /// before any scaling, so the adjustment below runs once per combination.
        /// </summary>
        static readonly Dictionary<string, NSFont> fontCache = new Dictionary<string, NSFont>();
        private const string FontSizeFormatString = "f1";
        private const string ZeroString = "0";
        private const string OneString = "1";
        /// <summary>
        /// One builder is reused for every key instead of allocating one per lookup.
        /// </summary>
        static readonly StringBuilder fontCacheKeyStringBuilder = new StringBuilder();

        /// <summary>
        /// Builds a space-separated key such as "Arial 8.0 1 0 0" for Arial, 8pt, bold, not italic,
        /// on screen. The size is formatted with one decimal in the current culture, so 8 and 8.04
        /// share a key.
        /// </summary>
        private static string GetFontCacheKey(string family, float size, bool bold, bool italic, bool isPrinting)
        {
            fontCacheKeyStringBuilder.Clear();
            fontCacheKeyStringBuilder.Append(family);
            fontCacheKeyStringBuilder.Append(" ");
            fontCacheKeyStringBuilder.Append(size.ToString(FontSizeFormatString));
            fontCacheKeyStringBuilder.Append(" ");
            fontCacheKeyStringBuilder.Append(bold ? OneString : ZeroString);
            fontCacheKeyStringBuilder.Append(" ");
            fontCacheKeyStringBuilder.Append(italic ? OneString : ZeroString);
            fontCacheKeyStringBuilder.Append(" ");
            fontCacheKeyStringBuilder.Append(isPrinting ? OneString : ZeroString);
            return fontCacheKeyStringBuilder.ToString();
        }
      
        /// <summary>
        /// Returns a cached NSFont or creates one. When the family is not available it falls back
        /// to Verdana and then to the system font. Screen fonts of a few families are enlarged,
        /// while printing uses the requested size unchanged.
        /// </summary>
        public static NSFont getFont(string family, float size, bool bold, bool italic, bool isPrinting = false)
        {
            var key = GetFontCacheKey(family, size, bold, italic, isPrinting);
            NSFont result = null;
            if (fontCache.TryGetValue(key, out result))
            {
                return result;
            }
            float factor = 1;
            // Worked sizes: Arial 8 becomes 8 × 1.2 = 9.6, Tahoma 12 becomes 13.2, and Calibri 10
            // becomes 11 × 1.1 = 12.1. Calibri 12 and all other families keep their size.
            if (!isPrinting)
            {
                string sFamily = family.ToLower();
                if (sFamily == "segoe ui" || sFamily == "tahoma" || sFamily == "arial")
                {
                    if (size < 9)
                    {
                        factor = 1.2f;
                    }
                    else
                    {
                        factor = 1.1f;
                    }
                }
                // Calibri at 10 or below gets both a one-point increase and the 1.1 factor. The
                // family names in the two checks never overlap, so at most one of them applies.
                if (sFamily == "calibri" && size <= 10)
                {
                    size++;
                    factor = 1.1f;
                }
            }
            size *= factor;
            // An empty mask means regular weight and upright style; bold and italic are OR-ed in.
            var traits = new NSFontTraitMask();
            if (bold)
                traits = traits | NSFontTraitMask.Bold;
            if (italic)
                traits = traits | NSFontTraitMask.Italic;
            // A null result means the family or that trait combination is not available. The
            // Verdana fallback keeps the same traits and scaled size.
            result = NSFontManager.SharedFontManager.FontWithFamily(family, traits, 0, size);
            if (result == null)
                result = NSFontManager.SharedFontManager.FontWithFamily("Verdana", traits, 0, size);
            // The last fallback honours bold but drops italic.
            if (result == null)
                result = bold ? NSFont.BoldSystemFontOfSize(size) : NSFont.SystemFontOfSize(size);
            // Every outcome, fallbacks included, is stored under the original key, so later calls
            // skip the lookup.
            fontCache[key] = result;
            return result;
        }
        
        /// <summary>
        /// Keys are the bare resource name for plain images and derived strings for tinted and
        /// flipped ones.
        /// </summary>
        static Dictionary<string, NSImage> imageCache = new Dictionary<string, NSImage>();
        
        /// <summary>
        /// Loads an image by its path relative to the bundle's Contents/Resources folder and caches
        /// it under that relative name. If anything throws, the error is tracked and logged and a
        /// 1×1 white image is returned. That placeholder is not cached, so the next call tries
        /// again.
        /// </summary>
        public static NSImage loadImageFromBundle(string bundle)
        {
            try
            {
                if (imageCache.ContainsKey(bundle))
                    return imageCache[bundle];
                var p = NSBundle.MainBundle.BundlePath + "/Contents/Resources/" + bundle;
                var image = new NSImage(p);
                imageCache[bundle] = image;
                return image;
            }
            catch (Exception e)
            {
                Tracking.TrackError(new BundleImageFailedToLoadException(), new Dictionary<string, string>{{"ImagePath", !string.IsNullOrEmpty(bundle) ? bundle : string.Empty}});
                Console.WriteLine(e);
                var image = new NSImage(new CGSize(1, 1));
                image.LockFocus();
                NSColor.White.DrawSwatchInRect(new CGRect(0, 0, 1, 1));
                image.UnlockFocus();
                return image;
            }
        }

        /// <summary>
        /// Returns a tinted copy of a bundle image, cached under the resource name plus the red,
        /// green and blue bytes. For example, "icon.png" tinted (1, 0, 0) is cached as
        /// "icon.png_25500". Alpha is not part of the key.
        /// </summary>
        public static NSImage createColoredImage(string bundle, NSColor color)
        {
            // Converting to calibrated RGB first makes GetRgba usable for colors defined in other
            // color spaces.
            color = color.UsingColorSpace(NSColorSpace.CalibratedRGB);
            NFloat r, g, b, a;
            color.GetRgba(out r, out g, out b, out a);

            var key = bundle + "_" + ((int)(r * 255)).ToString() + ((int)(g * 255)).ToString() + ((int)(b * 255)).ToString();

            if (!imageCache.ContainsKey(key))
            {

                var image = loadImageFromBundle(bundle);
                // Rounds the size down to whole points. This also changes the cached original from
                // loadImageFromBundle, since it is the same instance.
                image.Size = new CGSize((int)image.Size.Width, (int)image.Size.Height);
                var targetRect = new CGRect(0, 0, image.Size.Width, image.Size.Height);
                // Drawing happens on a copy so the cached plain image stays untinted.
                var newImage = image.Copy() as NSImage;
                newImage.LockFocus();
                var context = NSGraphicsContext.CurrentContext.GraphicsPort;
                // The copy is filled with the color in ColorDodge mode. The original is then drawn
                // with DestinationIn, which keeps filled pixels only where the original is opaque,
                // so the tint takes the icon's shape and transparency.
                context.SetBlendMode(CGBlendMode.ColorDodge);
                context.SetFillColor(color.CGColor);
                context.FillRect(targetRect);
                image.Draw(new CGPoint(0, 0), targetRect, NSCompositingOperation.DestinationIn, 1.0f);
                newImage.UnlockFocus();
                imageCache[key] = newImage;
                return newImage;


            }
            return imageCache[key];

        }

        /// <summary>
        /// Works like createColoredImage but mirrors the result left to right. The tinted unflipped
        /// image is obtained and cached first, and the "flipped " prefix keeps the two cache
        /// entries apart.
        /// </summary>
        public static NSImage createColoredImageFlipped(string bundle, NSColor color)
        {
            color = color.UsingColorSpace(NSColorSpace.CalibratedRGB);
            NFloat r, g, b, a;
            color.GetRgba(out r, out g, out b, out a);

            var key = "flipped " + bundle + "_" + ((int)(r * 255)).ToString() + ((int)(g * 255)).ToString() + ((int)(b * 255)).ToString();

            if (!imageCache.ContainsKey(key))
            {
                var image = createColoredImage(bundle, color);
                NSImage flipped = new NSImage(image.Size);

                flipped.LockFocus();

                CGContext context2 = NSGraphicsContext.CurrentContext.GraphicsPort;
                NSAffineTransform transform = new NSAffineTransform();
                // Translating by the width and then scaling x by −1 maps x to width − x, so a
                // point at x = 10 in a 32-wide image lands at x = 22.
                transform.Translate(image.Size.Width, 0);
                transform.Scale(-1, 1);
                transform.Concat();
                CGRect coreImageSize = new CGRect(new CGPoint(), image.Size);
                // The tinted image is turned into a CGImage and drawn through the mirrored
                // transform into the new image's context.
                CGImage cgImage = image.AsCGImage(ref coreImageSize, NSGraphicsContext.CurrentContext, null);
                context2.DrawImage(new CGRect(new CGPoint(), image.Size), cgImage);

                flipped.UnlockFocus();
                imageCache[key] = flipped;
                return flipped;


            }
            return imageCache[key];

        }

        /// <summary>
        /// Copies an NSHttpCookie into a System.Net.Cookie, trimming leading and trailing dots from
        /// the domain. Expiry and comment are copied only when set; otherwise Cookie's defaults
        /// stay.
        /// </summary>
        public static Cookie ToCookie(this NSHttpCookie c)
        {
            var cookie = new Cookie(c.Name, c.Value, c.Path, c.Domain.Trim('.'));
            if (c.ExpiresDate != null)
                cookie.Expires = (DateTime)c.ExpiresDate;
            if (c.Comment != null)
                cookie.Comment = c.Comment;
            cookie.HttpOnly = c.IsHttpOnly;
            cookie.Secure = c.IsSecure;
            return cookie;
        }

        public static string StripHtmlHrefTags(string str)
        {
            // Literal backslash-n sequences become real newlines. Anchor tags are removed only in
            // their HTML-escaped form, &lt;a ...&gt; and &lt;/a&gt;; the text between them is
            // kept.
            var output = str.Replace("\\n", "\n");
            // The lazy .*? ends each match at the first &gt;, so "&lt;a href=x&gt;Buy&lt;/a&gt;"
            // becomes "Buy" rather than losing everything between the first and last tag.
            return Regex.Replace(output, "&lt;/?a.*?&gt;", "");
        }

        /// <summary>
        /// Cached reachability: −1 means unknown, 0 offline and 1 online.
        /// </summary>
        private static int isOnline = -1;
        /// <summary>
        /// The host probed: the VELVARIO_REACHABILITY_HOST environment variable where it is set, so
        /// runs and tests that point the services at this machine probe it.
        /// </summary>
        static NetworkReachability reachability = new NetworkReachability(Environment.GetEnvironmentVariable("VELVARIO_REACHABILITY_HOST") ?? "www.google.com");

        /// <summary>
        /// Returns the cached state unless none exists yet or a refresh is forced. Otherwise it
        /// registers a change callback on the main thread and then reads the flags directly. The
        /// host counts as online only when Reachable is set and ConnectionRequired is not.
        /// </summary>
        public static bool isInternetAvailable(bool shouldForceRefresh = false)
        {
            if (!shouldForceRefresh && isOnline != -1)
                return isOnline == 1;
            // Scheduling on the main thread's run loop lets later reachability changes update
            // isOnline without another call.
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                reachability.SetNotification(ff =>
                {
                    isOnline = (ff.HasFlag(NetworkReachabilityFlags.Reachable) && !ff.HasFlag(NetworkReachabilityFlags.ConnectionRequired)) ? 1 : 0;
                });

                reachability.Schedule();
            });

            // If TryGetFlags fails, status holds no flags and the result is offline.
            reachability.TryGetFlags(out NetworkReachabilityFlags status);
            isOnline = (status.HasFlag(NetworkReachabilityFlags.Reachable) && !status.HasFlag(NetworkReachabilityFlags.ConnectionRequired)) ? 1 : 0;

            return isOnline == 1;
        }

        /// <summary>
        /// Resizes the table's header view and its container to the given height, fits the corner
        /// view to the table bounds, and flags the scroll view for layout before detaching and
        /// reattaching the same data source.
        /// </summary>
        public static void SetHeaderHeight(this NSTableView view, nfloat height)
        {

            view.CornerView.Frame = view.Bounds;
            view.HeaderView.Frame = new CGRect(0, 0, view.HeaderView.Frame.Width, height);
            view.HeaderView.Superview.Frame = new CGRect(0, 0, view.HeaderView.Superview.Frame.Width, height);
            view.EnclosingScrollView.NeedsLayout = true;
            var ds = view.DataSource;
            view.DataSource = null;
            view.DataSource = ds;

        }

        /// <summary>
        /// NSDate counts seconds from Cocoa's reference instant in UTC. The reference built here
        /// has Kind Unspecified, which ToLocalTime treats as UTC, so the result is local wall-clock
        /// time.
        /// </summary>
        public static DateTime NSDateToDateTime(this NSDate date)
        {

            DateTime reference = new DateTime(2001, 1, 1, 0, 0, 0);
            return reference.AddSeconds(date.SecondsSinceReferenceDate).ToLocalTime();
        }

        /// <summary>
        /// Unspecified values are taken as local time before the explicit NSDate conversion. Utc
        /// and Local values are converted as they are.
        /// </summary>
        public static NSDate DateTimeToNSDate(this DateTime date)
        {
            if(date.Kind == DateTimeKind.Unspecified)
            {
                date = DateTime.SpecifyKind(date, DateTimeKind.Local);
            }

            return (NSDate)date;
        }

        /// <summary>
        /// Keeps only the HTTP request parts (scheme, host, port, path and query), escaped, so user
        /// info and fragment are dropped. Text the Uri constructor rejects makes it throw, and the
        /// exception reaches the caller.
        /// </summary>
        public static NSUrl GetNSUrl(string str)
        {
            var uri = new Uri(str);
            if (uri != null)
                return new NSUrl(uri.GetComponents(UriComponents.HttpRequestUrl, UriFormat.UriEscaped));
            else
                return null;
        }

        public static void OpenUrl(string hyperlink)
        {
            Uri uri=null;
            try
            {
                uri = new Uri(hyperlink);
            }
            catch (Exception)
            {
                if (!hyperlink.ToLower().StartsWith("http"))
                    try
                    {
                        uri = new Uri("http://" + hyperlink);
                    }
                    catch
                    {
                    }
            }
            if (uri == null) return;
            var url = new NSUrl(uri.GetComponents(UriComponents.HttpRequestUrl, UriFormat.UriEscaped));
            if (url != null)
                NSWorkspace.SharedWorkspace.OpenUrl(url);
        }

        /// <summary>
        /// Resolves the culture in three stages. First it tries the country code, accepted only if
        /// the name matches the collator identifier when case and '_' versus '-' are ignored. Next
        /// it tries the collator identifier itself, and last the language code. If every stage
        /// fails, the default culture is left unchanged.
        /// </summary>
        private static void SetCultureFromCountry()
        {
            CultureInfo culture = null;
            string Collator = NSLocale.CurrentLocale.CollatorIdentifier;
            string LanguageCode = NSLocale.CurrentLocale.LanguageCode;
            try
            {
                //first try with a culture based on country code alone
                culture = CultureInfo.CreateSpecificCulture(NSLocale.CurrentLocale.CountryCode);
                if (!culture.Name.Replace("_", "-").ToLower().Equals(Collator.Replace("_", "-").ToLower()))
                {
                    culture = null;
                    throw new Exception(); //this "country" is not a country but some other locale has been passed - kind of a bug in Mac OS X try with deault culture ;type Hungarian Hunngary, different than Hungarian
                }
            }
            catch
            {
                try
                {
                    culture = CultureInfo.CreateSpecificCulture(Collator);
                    // For the "en-si" identifier alone, when the created culture's name differs
                    // from it, British English is used instead.
                    if (!culture.Name.ToLower().Equals(Collator.ToLower()) && Collator.ToLower().Equals("en-si"))//Slovenia - one of the countries that is not supoorted by CreeateSpecifiCulture
                    {
                        culture = CultureInfo.CreateSpecificCulture("en-gb");
                    }
                }
                catch
                {
                    try
                    {
                        culture = CultureInfo.CreateSpecificCulture(LanguageCode);
                    }
                    catch
                    {
                    }
                }
            }
            if (culture != null)
            {
                try
                {
                    // A TwoDigitYearMax of 2099 makes two-digit years parse into 2000–2099, so
                    // "45" becomes 2045 instead of 1945.
                    culture.Calendar.TwoDigitYearMax = 2099;
                    // If these settings throw, the culture is still installed with its own
                    // defaults.
                    SetSeparatorsToCulture(culture);
                }
                catch
                {
                    
                }
                // DefaultThreadCurrentCulture applies to threads that have not set their own
                // culture.
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
        }

        /// <summary>
        /// Copies the system decimal and grouping separators into both the number and currency
        /// formats, so the user's system settings win over the culture's built-in values. Percent
        /// formats are not touched.
        /// </summary>
        private static void SetSeparatorsToCulture(CultureInfo culture)
        {
            culture.NumberFormat.CurrencyDecimalSeparator = NSLocale.CurrentLocale.DecimalSeparator;
            culture.NumberFormat.CurrencyGroupSeparator = NSLocale.CurrentLocale.GroupingSeparator;

            culture.NumberFormat.NumberDecimalSeparator = NSLocale.CurrentLocale.DecimalSeparator;
            culture.NumberFormat.NumberGroupSeparator = NSLocale.CurrentLocale.GroupingSeparator;
        }

        /// <summary>
        /// Installs a culture built from the system locale identifier with '_' turned into '-', so
        /// en_US becomes en-US, and applies the same year range and separators. If creation throws,
        /// or the resulting name differs from that identifier, SetCultureFromCountry runs.
        /// Exceptions escaping either path are swallowed.
        /// </summary>
        public static void RefreshCultureInfo()
        {
            try
            {
                try
                {
                    var culture = CultureInfo.CreateSpecificCulture(NSLocale.CurrentLocale.Identifier.Replace("_", "-"));
                    try
                    {
                        culture.Calendar.TwoDigitYearMax = 2099;
                        SetSeparatorsToCulture(culture);
                    }
                    catch { }
                    CultureInfo.DefaultThreadCurrentCulture = culture;

                    try
                    {
                        CultureInfo.InvariantCulture.Calendar.TwoDigitYearMax = 2099;
                        SetSeparatorsToCulture(CultureInfo.InvariantCulture);
                    }
                    catch { }

                    if (CultureInfo.DefaultThreadCurrentCulture.Name != NSLocale.CurrentLocale.Identifier.Replace("_", "-"))
                    {
                        SetCultureFromCountry();
                    }
                }
                catch
                {
                    SetCultureFromCountry();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Unpacks an int with red in the low byte, green in bits 8–15 and blue in bits 16–23; the
        /// top byte is ignored and alpha is 1. For example, 0x00FF8000 gives red 0, green 128/255
        /// and blue 1.
        /// </summary>
        public static NSColor GetColorAsNSColor(Int32 c)
        {
            return NSColor.FromRgba(((c & 0x000000ff) >> 0)/(float)255, ((c & 0x0000ff00) >> 8)/(float)255, ((c & 0x00ff0000) >> 16)/(float)255, 1);
        }
        /// <summary>
        /// Uses the same byte layout as GetColorAsNSColor. Components are truncated, so 0.5 becomes
        /// 127 and a round trip can lose one step. Alpha is not stored.
        /// </summary>
        public static Int32 GetColorAsInt(NSColor c)
        {
            var cc = c.UsingColorSpace(NSColorSpace.CalibratedRGB);
            var r = (Int32)(cc.RedComponent * 255);
            var g = (Int32)(cc.GreenComponent * 255);
            var b = (Int32)(cc.BlueComponent * 255);

            return r + (g << 8) + (b << 16);

        }

        /// <summary>
        /// Starts a purchase through UPSHelper when AppDelegate.UPS is set. Otherwise it opens one
        /// of two store pages, chosen by AppDelegate.HPPMode.
        /// </summary>
        public static void OpenBuy()
        {
            if (AppDelegate.UPS)
            {
                UPSHelper.Instance.Purchase(DirectPurchaseOpenedFrom.Other);
            }
            else OpenUrl(AppDelegate.HPPMode ? "https://www.planner-store.example/purchase" : "http://www.viewer-store.example/purchase");

        }

        /// <summary>
        /// Lists the eleven screen types that are accepted; any other ScreenType returns false.
        /// </summary>
        public static bool IsViewSupported(ViewData view)
        {
            var ty = view.ScreenType;
            if (ty == ScreenTypes.Gantt || ty == ScreenTypes.NetworkDiagram || ty == ScreenTypes.TaskSheet ||
                ty == ScreenTypes.ResourceSheet || ty == ScreenTypes.ResourceGraph || ty == ScreenTypes.TrackingGantt ||
                ty == ScreenTypes.Calendar || ty == ScreenTypes.TaskUsage || ty == ScreenTypes.ResourceUsage ||
                ty == ScreenTypes.Timeline || ty == ScreenTypes.TeamPlanner)
                return true;
            return false;
        }


        /// <summary>
        /// Snapshots a view into an NSImage. Systems at 10.12 or later take the cached-display
        /// path, so 10.12 and 11.0 use it while 10.11 does not. Older systems, or any exception
        /// from the version check or the newer path, fall back to layer rendering.
        /// </summary>
        public static NSImage ConvertToNSImage(NSView view)
        {
            try
            {
                nint major = NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major;
                nint minor = NSProcessInfo.ProcessInfo.OperatingSystemVersion.Minor;
                if (major >= 10 && minor >= 12 || major > 10)
                {
                    return ConvertToNSImageUpdated(view);
                }
                else
                {
                    return ConvertToNSImageOld(view);
                }
            }
            catch
            {
                return ConvertToNSImageOld(view);
            }
        }

        private static NSImage ConvertToNSImageOld(NSView view)
        {
            // The view is placed in a container of the same frame, and the container is rendered
            // through its layer. AddSubview takes the view out of any previous superview.
            NSView containerView = new NSView(view.Frame);
            containerView.AddSubview(view);
            view = containerView;
            view.WantsLayer = true;
            var bounds = view.Bounds;
            // The row stride is 4 bytes times the width, for example 800 for a 200-point-wide
            // view. With 8 bits per component and PremultipliedLast, each pixel is RGBA.
            int bytesPerPixel = 4 * (int)bounds.Size.Width;
            using (CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB())
            {
                using (CGBitmapContext context = new CGBitmapContext(
                           null,
                           (int)bounds.Width,
                           (int)bounds.Height,
                           8,
                           bytesPerPixel,
                           colorSpace,
                           CGImageAlphaInfo.PremultipliedLast))
                {
                    view.Layer.RenderInContext(context);
                    return new NSImage(context.ToImage(), bounds.Size);
                }
            }
        }

        private static NSImage ConvertToNSImageUpdated(NSView view)
        {
            
            // The bitmap rep is sized for the view's bounds, and its Size is set to the bounds in
            // points, so the resulting image reports point dimensions.
            var rep = view.BitmapImageRepForCachingDisplayInRect(view.Bounds);
            rep.Size = view.Bounds.Size;

            view.CacheDisplay(view.Bounds, rep);
            var image = new NSImage(view.Bounds.Size);
            image.AddRepresentation(rep);

            return image;
        }

        /// <summary>
        /// Adds the file's default time of day to startDate when text has no explicit time. The
        /// HashSet gathers time separators from the UI culture, the current culture and ':', so
        /// each distinct separator is passed once.
        /// </summary>
        public static DateTime SetCorrectProjectStartDate(DateTime startDate, MPPFile file, string text)
        {
            if (!DateUtil.HasTextExplicitTime(text, startDate, new HashSet<string> { CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator, CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator, ":" }.ToArray()))
            {
                startDate = ValdeTra.src.util.DateUtil.AddDefaultStartOrEndTimeOfDay(file, startDate, false);
            }
            return startDate;
        }

        /// <summary>
        /// Converts NSDictionary to native .NET Dictionary instance
        /// </summary>
        public static Dictionary<string, object> ConvertNSDictionaryToDictionary(NSDictionary nsDict)
        {
            // Converts recursively: nested dictionaries and arrays become Dictionary and List, and
            // strings become string. Every NSNumber becomes its Int32Value, so fractional values
            // are truncated. Other objects are kept as NSObject.
            var dict = new Dictionary<string, object>();
            foreach (var key in nsDict.Keys)
            {
                // Keys become strings through ToString, so two keys with the same text overwrite
                // each other.
                string stringKey = key.ToString();
                NSObject nsValue = nsDict[key];

                if (nsValue is NSDictionary nestedDict)
                {
                    dict[stringKey] = ConvertNSDictionaryToDictionary(nestedDict);
                }
                else if (nsValue is NSArray nsArray)
                {
                    dict[stringKey] = ConvertNSArrayToList(nsArray);
                }
                else if (nsValue is NSNumber nsNumber)
                {
                    dict[stringKey] = nsNumber.Int32Value;
                }
                else if (nsValue is NSString nsString)
                {
                    dict[stringKey] = nsString.ToString();
                }
                else
                {
                    dict[stringKey] = nsValue; // Fallback for other types
                }
            }
            return dict;
        }

        /// <summary>
        /// Uses the same mapping as the dictionary converter, element by element and in order.
        /// </summary>
        public static List<object> ConvertNSArrayToList(NSArray array)
        {
            var list = new List<object>();
            for (nuint i = 0; i < array.Count; ++i)
            {
                NSObject item = array.GetItem<NSObject>(i);
                if (item is NSDictionary dict)
                {
                    list.Add(ConvertNSDictionaryToDictionary(dict));
                }
                else if (item is NSArray nestedArray)
                {
                    list.Add(ConvertNSArrayToList(nestedArray));
                }
                else if (item is NSNumber number)
                {
                    list.Add(number.Int32Value);
                }
                else if (item is NSString str)
                {
                    list.Add(str.ToString());
                }
                else
                {
                    list.Add(item); // fallback for unknown type
                }
            }
            return list;
        }
        
        /// <summary>
        /// Holds the marker that UnlinkDocumentsForCloud writes into a document's cloud consumer.
        /// </summary>
        public static class Constants
        {
            public const string CLOUD_CONSUMER_UNLINKED = "unlinked";
        }
    }
}
