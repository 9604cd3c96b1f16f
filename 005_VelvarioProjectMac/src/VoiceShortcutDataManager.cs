/*
 * Keeps a cache of the user's Siri voice shortcuts, fetched asynchronously from
 * INVoiceShortcutCenter, and answers lookups from it. The constructor starts a fetch with no
 * callback. Lookups need that fetch, or a later UpdateVoiceShortcuts call, to have finished.
 */
using System;
using System.Linq;
using Velvario.Graph.Mpp;
using Intents;
using GalraNo;

namespace Velvario.ProjectMac {
	public class VoiceShortcutDataManager {
		public VoiceShortcutDataManager() {
			UpdateVoiceShortcuts(null);
		}

		INVoiceShortcut[] VoiceShortcuts;

		/// <summary>
		/// Returns the first cached shortcut whose invocation phrase contains the name as a
		/// case-sensitive substring.
		/// </summary>
		public INVoiceShortcut FindShortcut(string name)
		{
			return VoiceShortcuts.FirstOrDefault((shortcut) => { 
				if (shortcut.InvocationPhrase.Contains(name))
					return true;
				return false;
			});
		}

		public INVoiceShortcut VoiceSiriShortcutForShowStatusIntent() {
            return VoiceShortcuts.FirstOrDefault ((shortcut) =>
            (shortcut.Shortcut.Intent as ShowProjectStatusIntent) != null
            );
        }

        public INVoiceShortcut VoiceSiriShortcutOpenProjectIntent()
        {
			return VoiceShortcuts.FirstOrDefault((shortcut) =>
			(shortcut.Shortcut.Intent as OpenProjectIntent) != null
			);
        }

        public void UpdateVoiceShortcuts (Action completion) {
			INVoiceShortcutCenter.SharedCenter.GetAllVoiceShortcuts ((voiceShortcutsFromCenter, error) => {
			// When the fetch returns nothing, the earlier cache stays in place and the completion
			// is not called.
			if (voiceShortcutsFromCenter == null) {
				if (error != null) {
					Console.WriteLine ($"Failed to fetch voice shortcuts with error {error}");
				}

				return;
			}
			VoiceShortcuts = voiceShortcutsFromCenter;
			if (completion != null) {
				completion ();
			}
			});
		}
	}
}
