/*
 * Routes messages that arrive encoded in URLs to handlers chosen by name, and returns their
 * results. Setup stores the host app in LocalApp, which handlers read while they run, and
 * registers the five handlers. IsLocalBridgeUrl tells whether a URL carries a message.
 * HandleMessageFromErix decodes the JSON after the prefix, looks up the handler for its Name and
 * passes it the parsed object. Failures are tracked and come back as a null result instead of
 * being thrown.
 */
using System;
using GarnoRen.src.Messages;
using GarnoRen.src.Messages.GetAnswer;
using ValdeTra.src.support.Tracking;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;


namespace GarnoRen.src
{
    public static class ErixLocalBridge
    {
        public const string LocalBridgeUrlPrefix = "/Erix/Local/";

        public static ILocalApp LocalApp { get; private set; } = null;
        /// <summary>
        /// Keyed by each handler's Name, and the first handler registered under a name keeps it.
        /// </summary>
        public static readonly Dictionary<string, ErixMessageHandler> m_MessageHandlers = new Dictionary<string, ErixMessageHandler>();

        public static void Setup(ILocalApp localApp)
        {
            try
            {
                // LocalApp is assigned before any registration, so it stays set even if a handler
                // constructor throws.
                LocalApp = localApp;
                RegisterMessageHandler(new HasProjectInfoSupport());
                RegisterMessageHandler(new IsProjectOpened());
                RegisterMessageHandler(new IsRiskManagementEnabled());
                RegisterMessageHandler(new IsSignedIn());
                RegisterMessageHandler(new GetAnswer());
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        public static bool IsLocalBridgeUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;

            return url.Contains(LocalBridgeUrlPrefix);
        }

        private static JObject ExtractMessageFromUrl(string url)
        {
            int messageStartIndex = url.IndexOf(LocalBridgeUrlPrefix);
            // IndexOf gives -1 when the prefix is absent and 0 when the URL starts with it; both
            // throw, so the prefix must follow at least one character.
            if (messageStartIndex <= 0)
                throw new Exception();

            messageStartIndex += LocalBridgeUrlPrefix.Length;
            // The text is percent-decoded first and then every '+' becomes a space, one sent as
            // %2B included; e.g. x/Erix/Local/%7B%22Name%22%3A%22IsSignedIn%22%7D parses to
            // {"Name":"IsSignedIn"}.
            return JObject.Parse(Uri.UnescapeDataString(url.Substring(messageStartIndex)).Replace('+', ' '));
        }

        /// <summary>
        /// Returns null for an empty name, an unregistered name, or any exception raised while
        /// decoding or handling.
        /// </summary>
        public static ErixMessageHandler.MessageResult HandleMessageFromErix(string url)
        {
            try
            {

                JObject message = ExtractMessageFromUrl(url);
                string name = message["Name"].Value<string>();
                if (string.IsNullOrEmpty(name))
                    return null;

                ErixMessageHandler messageHandler = null;

                if (!m_MessageHandlers.TryGetValue(name, out messageHandler))
                    return null;

                return messageHandler.Handle(message);

            }
            catch(Exception ex) { 
                Tracking.TrackError(ex);
                return null;
            }

        }

        private static void RegisterMessageHandler(ErixMessageHandler messageHandler)
        {
            // Duplicate names are skipped, so a second Setup call replaces LocalApp but keeps the
            // handlers already registered.
            if (m_MessageHandlers.ContainsKey(messageHandler.Name))
                return;

            m_MessageHandlers.Add(messageHandler.Name, messageHandler);
        }
    }
}
