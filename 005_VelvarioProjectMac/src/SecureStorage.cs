/*
 * Reads, writes and removes string values through KeyChain, filing every entry under the
 * application name held in Alias. Each call builds a new KeyChain from the static
 * DefaultAccessible, so changing that setting only affects later calls. GetToken and SetToken
 * throw on blank keys, and SetToken also throws on a null value. The static Remove and RemoveAll
 * check no arguments, and RemoveAll acts on every entry under Alias.
 */
using System;
using PrinoZa.TokenSecurity;
using Security;

namespace Velvario.ProjectMac
{
    public class SecureStorage : IStorageSecurity 
    {
        public static SecAccessible DefaultAccessible { get; set; } = SecAccessible.Always;
        internal static readonly string Alias = AppDelegate.ApplicationName;


        public string GetToken(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key");
            KeyChain kc = new KeyChain(DefaultAccessible);
            return kc.ValueForKey(key, Alias);
        }


        public void SetToken(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key");
            if (value == null)                  throw new ArgumentNullException("value");

            KeyChain kc = new KeyChain(DefaultAccessible);
            kc.SetValueForKey(value, key, Alias);
        }


        public static bool Remove (string key)
        {
            KeyChain kc = new KeyChain(DefaultAccessible);
            return kc.Remove(key, Alias);
        }


        public static void RemoveAll ()
        {
            KeyChain kc = new KeyChain(DefaultAccessible);
            kc.RemoveAll(Alias);
        }
    }
}
