using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.IdentityModel.Tokens;
using SolroTro.src.Models.Share;

namespace SolroTro.Util
{
    public class CustomProtocolUtils
    {
        public const string URI_SCHEME = "projectplan365://";

        /// <summary>
        /// Returns null instead of throwing when the input is not Base64Url or not valid JSON; JSON
        /// fields that are absent stay null.
        /// </summary>
        public static ShareProtocolDataModel ProcessData(string base64JsonString) 
        {
            try
            {
                return JsonConvert.DeserializeObject<ShareProtocolDataModel>(Base64UrlEncoder.Decode(base64JsonString));
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Reads the data of an open_project link; null when decoding or JSON parsing fails.
        /// </summary>
        public static OpenProjectProtocolDataModel GetOpenProjectModel(string base64JsonString)
        {
            try
            {
                return JsonConvert.DeserializeObject<OpenProjectProtocolDataModel>(Base64UrlEncoder.Decode(base64JsonString));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Names are stored lowercase, so key must be lowercase to match; an absent key gives an
        /// empty string, not null.
        /// </summary>
        public static string GetValueFromUrl(string url, string key)
        {
            Dictionary<string, string> parameters = GetAllParametersDict(url);
            if (parameters.ContainsKey(key)) 
            {
                return parameters[key];
            }
            return string.Empty;
        }

        public static bool IsUrlValid(string url)
        {
            // A link with no parameters passes, because the loop finds no name to reject.
            if (url.ToLower().StartsWith(URI_SCHEME))
            {
                Dictionary<string, string>.KeyCollection keys = GetAllParametersDict(url).Keys;
                HashSet<string> recognizedSet = CustomProtocolParameterKeys.GetAllRecognizedParameters();
                foreach (var key in keys)
                {
                    if (!recognizedSet.Contains(key))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a null FileId counts as individual; a null model throws here, and ProcessData can
        /// return null.
        /// </summary>
        public static bool IsIndividualShare(ShareProtocolDataModel model) 
        {
            if (model.FileId != null) 
            {
                return false;
            }
            return true;
        }

        public static Dictionary<string, string> GetAllParametersDict(string uri)
        {
            Dictionary<string, string> hashDictionary = new Dictionary<string, string>();
            var paraParts = uri.Split(new string[] { "://" }, StringSplitOptions.None)[1].Split('&');

            foreach (string parameter in paraParts)
            {
                try
                {
                    var valuePair = parameter.Split('=');
                    // A part without exactly one '=' is skipped, so a value that itself contains
                    // '=' is dropped entirely.
                    if (valuePair.Length == 2)
                    {
                        // Add throws on a repeated name and the catch swallows it, so the first
                        // occurrence wins.
                        hashDictionary.Add(valuePair[0].ToLower(), valuePair[1]);
                    }
                }
                catch (Exception)
                { }
            }
            return hashDictionary;
        }
    }
}
