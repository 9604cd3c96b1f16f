// Stands in for Apple's Foundation framework (key-value coding and observing, class checks) on this host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	[Flags]
	public enum NSKeyValueObservingOptions : ulong
	{
		New = 1,
		Old = 2,
		OldNew = 3,
		Initial = 4,
		Prior = 8,
	}

	public partial class NSObject
	{
		sealed class KeyObserver
		{
			public NSObject Observer;
			public string KeyPath;
			public NSKeyValueObservingOptions Options;
			public IntPtr Context;
		}

		Dictionary<string, NSObject> keyedValues;
		List<KeyObserver> keyObservers;

		// A key names an exported or public property; other keys keep the value set for them.
		PropertyInfo KeyProperty (string key)
		{
			foreach (var property in GetType ().GetProperties (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (property.GetIndexParameters ().Length > 0)
					continue;
				var export = property.GetCustomAttribute<ExportAttribute> ();
				// Matching is looser than native key-value coding. A public property also matches
				// when its name equals the key with case ignored.
				if (export?.Selector == key || (property.GetMethod?.IsPublic == true && string.Equals (property.Name, key, StringComparison.OrdinalIgnoreCase)))
					return property;
			}
			return null;
		}

		public virtual NSObject ValueForKey (NSString key)
		{
			var property = KeyProperty (key);
			if (property?.GetMethod != null)
				return FromObject (property.GetValue (this));
			// Native key-value coding raises an undefined-key exception for an unknown key, in
			// both reading and setting. Here reading gives the value stored by SetValueForKey or
			// null, and setting stores the value.
			return keyedValues != null && keyedValues.TryGetValue (key, out var value) ? value : null;
		}

		public virtual void SetValueForKey (NSObject value, NSString key)
		{
			WillChangeValue (key);
			var property = KeyProperty (key);
			if (property?.SetMethod != null)
				property.SetValue (this, ToManaged (value, property.PropertyType));
			else
				(keyedValues ??= new Dictionary<string, NSObject> ()) [key] = value;
			DidChangeValue (key);
		}

		static object ToManaged (NSObject value, Type type)
		{
			if (value is null || type.IsInstanceOfType (value))
				return value;
			if (type == typeof (string))
				return value.ToString ();
			if (value is NSNumber number)
				return type == typeof (nfloat) ? (nfloat) number.DoubleValue : type == typeof (nint) ? (nint) number.Int64Value : type.IsEnum ? Enum.ToObject (type, number.Int64Value) : Convert.ChangeType (number.DoubleValue, type);
			return value;
		}

		public void AddObserver (NSObject observer, NSString keyPath, NSKeyValueObservingOptions options, IntPtr context)
		{
			(keyObservers ??= new List<KeyObserver> ()).Add (new KeyObserver { Observer = observer, KeyPath = keyPath, Options = options, Context = context });
			if (options.HasFlag (NSKeyValueObservingOptions.Initial))
				observer.ObserveValue (keyPath, this, Change (keyPath, options), context);
		}

		public void RemoveObserver (NSObject observer, NSString keyPath)
		{
			keyObservers?.RemoveAll (o => o.Observer == observer && o.KeyPath == keyPath);
		}

		public virtual void ObserveValue (NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
		}

		public virtual void WillChangeValue (string forKey)
		{
		}

		public virtual void DidChangeValue (string forKey)
		{
			if (keyObservers == null)
				return;
			foreach (var observer in keyObservers.Where (o => o.KeyPath == forKey).ToArray ())
				observer.Observer.ObserveValue (new NSString (forKey), this, Change (forKey, observer.Options), observer.Context);
		}

		NSDictionary Change (string key, NSKeyValueObservingOptions options)
		{
			// Only a "new" entry is ever added. The Old and Prior options give no old value and no
			// prior notification, since WillChangeValue does nothing.
			var change = new NSMutableDictionary ();
			change.Add (new NSString ("kind"), new NSNumber (1));
			if (options.HasFlag (NSKeyValueObservingOptions.New))
				change.Add (new NSString ("new"), ValueForKey (new NSString (key)));
			return change;
		}

		public Class Class => new Class (GetType ());

		public bool IsKindOfClass (Class aClass) => aClass?.Type != null && aClass.Type.IsInstanceOfType (this);
	}
}
