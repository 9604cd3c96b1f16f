/*
 * Builds the list of places offered as recent folders, mixing local folders with cloud folders.
 * RecentFolderItem is the JSON-serializable record, with an icon chosen by cloud name and an
 * equality rule that compares paths ignoring case, plus cloud names for cloud items.
 * GetRecentFolderItems first assembles fixed leading entries, a Drive 365 root and a Documents
 * entry, depending on what the stored list already holds. It then appends stored items in reverse
 * order, skipping any that List.Contains finds equal through that Equals override. The Drive 365
 * path is read from the subscription response and can trigger one refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using SolroTro.src;

namespace Velvario.ProjectMac
{
    public class RecentFolderItem
    {
        public string FolderName { get; set; }
        public string CloudName { get; set; }
        public string FolderPath { get; set; }
        public string BookmarkData { get; set; }
        public bool IsDefaultLocation { get; set; }

        public bool IsFromCloud { get; set; }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static RecentFolderItem GetFolderItemFromJson(string json)
        {
            return JsonConvert.DeserializeObject<RecentFolderItem>(json);
        }

        /// <summary>
        /// Cloud items load Images/FilePicker/&lt;lowercased cloud name&gt;.png, and any name
        /// containing onedrive maps to onedrive.png. Local items and cloud items with no cloud name
        /// get the computer icon, all at 40 by 40.
        /// </summary>
        public NSImage GetIcon()
        {
            if (IsFromCloud && CloudName != null)
            {
                if(CloudName.ToLowerInvariant().Contains("onedrive"))
                    return new NSImage(MacUtils.loadImageFromBundle($"Images/FilePicker/{"onedrive"}.png").CGImage, new CGSize(40, 40));
                else
                    return new NSImage(MacUtils.loadImageFromBundle($"Images/FilePicker/{CloudName.ToLowerInvariant()}.png").CGImage, new CGSize(40, 40));
            }
            return new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Computer.png").CGImage, new CGSize(40, 40));
        }
        /// <summary>
        /// Copies the native NSData buffer into a managed array; the length is cast to int for
        /// Marshal.Copy.
        /// </summary>
        static byte[] ToByte(NSData data)
        {
            var bytes = new byte[data.Length];
            System.Runtime.InteropServices.Marshal.Copy(data.Bytes, bytes, 0, (int)data.Length);
            return bytes;
        }

        public static string ToBase64String(NSData data)
        {
            return Convert.ToBase64String(ToByte(data));
        }

        /// <summary>
        /// A cloud item never equals a local one. Cloud items must match on both cloud name and
        /// path, ignoring case, while local items match on path alone. The cast throws for an
        /// object of another type.
        /// </summary>
        public override bool Equals(object obj)
        {
            RecentFolderItem recentFolderItem = (RecentFolderItem)obj;
            if (this.IsFromCloud && recentFolderItem.IsFromCloud)
            {
                return this.CloudName.ToLower() == recentFolderItem.CloudName.ToLower() && this.FolderPath.ToLower() == recentFolderItem.FolderPath.ToLower();
            }
            else if (!this.IsFromCloud && !recentFolderItem.IsFromCloud)
            {
                return this.FolderPath.ToLower() == recentFolderItem.FolderPath.ToLower();
            }

            return false;
        }
    }
    public class RecentFolders
    {
        public static RecentFolderItem GetDefaultDrive365FolderItem()
        {
            return new RecentFolderItem()
            {
                FolderName = "Drive 365",
                CloudName = "drive365",
                FolderPath = GetDrive365RootFolder(),
                IsFromCloud = true,
                IsDefaultLocation = true
            };
        }


        /// <summary>
        /// Chooses the entries that lead the list. With no stored default, Drive 365 becomes the
        /// default, either as a new entry or by flagging the stored cloud item. With a stored
        /// default, a new Drive 365 entry is not marked default. In both branches Documents is
        /// added only when no stored item is local.
        /// </summary>
        private static List<RecentFolderItem> GetFirstRecentFolderItems()
        {
            var recentFolderItem = new List<RecentFolderItem>();

            var recentFolders = AppDelegate.GetRecentFolders(true);

            var defaultLocation = GetDefaultFolderItem(recentFolders);

            if (defaultLocation == null)
            {
                if (!IsDrive365AlreadyAdded(recentFolders))
                {
                    recentFolderItem.Add(new RecentFolderItem()
                    {
                        FolderName = "Drive 365",
                        CloudName = "drive365",
                        FolderPath = GetDrive365RootFolder(),
                        IsFromCloud = true,
                        IsDefaultLocation = true
                    });
                }
                else
                {
                    // This lookup uses the cloud-name check, which can disagree with the
                    // folder-name check in IsDrive365AlreadyAdded.
                    var d365 = GetDrive365FolderItem(recentFolders);
                    if (d365 != null)
                    {
                        // The stored object itself is flagged and placed first. When
                        // GetRecentFolderItems later walks the stored list, the equal item is
                        // skipped by Contains.
                        d365.IsDefaultLocation = true;
                    }
                    // Nothing is added when the name check finds Drive 365 but the cloud check
                    // does not.
                    if (d365 != null)
                    {
                        recentFolderItem.Add(d365);
                    }
                }

                if (!AreAnyLocalRecentFolders(recentFolders))
                {
                    recentFolderItem.Add(GetDocumentsRecentFolderItem());
                }
            }
            else
            {
                if (!IsDrive365AlreadyAdded(recentFolders))
                {
                    recentFolderItem.Add(new RecentFolderItem()
                    {
                        FolderName = "Drive 365",
                        CloudName = "drive365",
                        FolderPath = GetDrive365RootFolder(),
                        IsFromCloud = true
                    });
                }

                if (!AreAnyLocalRecentFolders(recentFolders))
                {
                    recentFolderItem.Add(GetDocumentsRecentFolderItem());
                }
            }



            return recentFolderItem;
        }

        /// <summary>
        /// Uses the organization folder id as the path. When it is null, one refresh is attempted
        /// and the value re-read, so the result can still be null.
        /// </summary>
        public static string GetDrive365RootFolder()
        {
            var drive365FolderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
            if (drive365FolderId == null)
            {
                UPSHelper.Instance.RefreshDrive365OrganizationFolderId();
                drive365FolderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
            }
            return drive365FolderId;
        }
        /// <summary>
        /// The entry has a null FolderPath and no cloud name, so it counts as a local item.
        /// </summary>
        public static RecentFolderItem GetDocumentsRecentFolderItem()
        {
            return new RecentFolderItem()
            {
                FolderPath = null,
                FolderName = "Documents"
            };
        }
        /// <summary>
        /// For example, three stored cloud items A, B, C with no default, no Drive 365 and no local
        /// entry yield Drive 365, Documents, C, B, A.
        /// </summary>
        public static List<RecentFolderItem> GetRecentFolderItems()
        {
            var recentFolders = GetFirstRecentFolderItems();

            var recentFoldersFromPlist = AppDelegate.GetRecentFolders(true);
            // Reverse works in place on this freshly fetched list, so the stored list's last item
            // is appended first.
            recentFoldersFromPlist.Reverse();

            foreach (var item in recentFoldersFromPlist)
            {
                if (!recentFolders.Contains(item))
                {
                    recentFolders.Add(item);
                }
            }

            return recentFolders;
        }

        private static bool AreAnyLocalRecentFolders(List<RecentFolderItem> recentFolders)
        {
            return recentFolders.Exists(recentFolder => recentFolder.IsFromCloud == false);
        }

        private static RecentFolderItem GetDefaultFolderItem(List<RecentFolderItem> recentFolders)
        {
            return recentFolders.FirstOrDefault(recentFolder => recentFolder.IsDefaultLocation == true);
        }

        private static bool IsDrive365AlreadyAdded(List<RecentFolderItem> recentFolders)
        {
            // Matches a folder name of Drive 365 in any case or spacing, such as "drive 365" or
            // "Drive365". It also matches an empty-named item whose cloud name is drive365.
            return recentFolders.Exists(recentFolder => 
                        (recentFolder.FolderName.ToLower().Replace(" ", string.Empty) == "drive365") ||
                        (recentFolder.FolderName == string.Empty && recentFolder.CloudName.ToLower() == "drive365"));
        }

        private static RecentFolderItem GetDrive365FolderItem(List<RecentFolderItem> recentFolders)
        {
            return recentFolders.FirstOrDefault(recentFolder => recentFolder.IsFromCloud == true && recentFolder.CloudName.ToLower() == "drive365");
        }
    }
}
