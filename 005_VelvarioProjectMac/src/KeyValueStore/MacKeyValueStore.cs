/*
 * Stores typed settings for one named suite in NSUserDefaults, behind the shared
 * AbstractKeyValueStore contract. Set matches the runtime type of the value to an NSUserDefaults
 * setter and then calls Synchronize. Get reads the raw NSObject back and converts it through a
 * static table keyed by the requested type T. The two sides must agree on encoding: a Guid is
 * written as its string form and read back through Guid.Parse, and a bool is read back from the
 * stored number.
 */
namespace Velvario.ProjectMac.KeyValueStore {
    using System;
    using System.Collections.Generic;

    using Foundation;

    using Velvario.KeyValueStore;

    public sealed class MacKeyValueStore : AbstractKeyValueStore {
        /// <summary>
        /// Converters from the stored NSObject to the requested type. Each one returns the caller's
        /// default when the object is not the expected Foundation class. Example: an NSNumber read
        /// as bool yields true for any nonzero Int32Value, so 2 reads as true, while an NSString
        /// read as int yields the default. Guid and Guid? use the same parse, and Guid.Parse throws
        /// FormatException on a string that is not a GUID.
        /// </summary>
        private static readonly Dictionary<Type, Func<NSObject, object, object>> TypeHandlers =
            new Dictionary<Type, Func<NSObject, object, object>> {
                 { typeof (int), (obj, defaultVal) => (obj as NSNumber)?.Int32Value ?? defaultVal },
                 { typeof (bool), (obj, defaultVal) => (obj as NSNumber) != null ? (object)((obj as NSNumber).Int32Value != 0) : defaultVal },
                 { typeof (String), (obj, defaultVal) => (obj as NSString)?.ToString() ?? defaultVal },
                 { typeof (double), (obj, defaultVal)  => (obj as NSNumber)?.DoubleValue ?? defaultVal },
                 { typeof (float), (obj, defaultVal)  => (obj as NSNumber)?.FloatValue ?? defaultVal },
                 { typeof (long), (obj, defaultVal) => (obj as NSNumber)?.Int64Value ?? defaultVal },
                 { typeof (Guid), (obj, defaultVal) => (obj as NSString) != null ? Guid.Parse((String)(obj as NSString)) : defaultVal },
                 { typeof (Guid?), (obj, defaultVal) => (obj as NSString) != null ? Guid.Parse((String)(obj as NSString)) : defaultVal}
            };

        private readonly string _storeName;

        private readonly NSUserDefaults _userDefaults;

        /// <summary>
        /// The store name is used as the NSUserDefaults suite name, so two instances built with the
        /// same name read and write the same settings; null is rejected before the suite is opened.
        /// </summary>
        public MacKeyValueStore(String storeName) {
            _storeName = storeName ?? throw new ArgumentNullException(nameof(storeName));
            _userDefaults = new NSUserDefaults(_storeName, NSUserDefaultsType.SuiteName);
        }

        public override void Set(String key, object value) {
            if (String.IsNullOrEmpty(key)) {
                throw new ArgumentNullException(nameof(key));
            }

            // Each case matches a distinct runtime type, and any type not listed here, such as
            // decimal, reaches the default case and throws ArgumentException.
            switch (value) {
                case String stringValue:
                    _userDefaults.SetString(stringValue, key);
                    break;
                case int intValue:
                    _userDefaults.SetInt(intValue, key);
                    break;
                case bool boolValue:
                    _userDefaults.SetBool(boolValue, key);
                    break;
                case double doubleValue:
                    _userDefaults.SetDouble(doubleValue, key);
                    break;
                case float floatValue:
                    _userDefaults.SetFloat(floatValue, key);
                    break;
                // Written as text so that Get can rebuild it with Guid.Parse when asked for either
                // Guid or Guid?.
                case Guid guidValue:
                    _userDefaults.SetString(guidValue.ToString(), key);
                    break;
                default:
                    throw new ArgumentException($"Unsupported value type: {value.GetType().Name}");
            }

            // Runs after every successful write, so each Set is pushed to the defaults system
            // before returning rather than left for a later save.
            _userDefaults.Synchronize();
        }

        public override T Get<T>(String key, T defaultValue = default(T)) {
            if (String.IsNullOrEmpty(key)) {
                throw new ArgumentNullException(nameof(key));
            }

            // The indexer yields null when the key is absent, and that case returns defaultValue
            // before the handler table is consulted, so an unsupported T does not throw for a
            // missing key.
            var currentObject = _userDefaults[key];

            if (currentObject == null) {
                return defaultValue;
            }

            // A stored value of the wrong Foundation class still returns defaultValue through its
            // handler; only a T that has no entry in the table reaches the throw below.
            if (MacKeyValueStore.TypeHandlers.TryGetValue(typeof(T), out var handler)) {
                return (T)handler(currentObject, defaultValue);
            }

            throw new ArgumentException($"Unsupported value type: {typeof(T).Name}");
        }
    }
}
