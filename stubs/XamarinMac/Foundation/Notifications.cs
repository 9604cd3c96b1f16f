// Stands in for Apple's Foundation framework (NSNotification, NSNotificationCenter) on this host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSNotification", true)]
	public class NSNotification : NSObject
	{
		public NSNotification (string name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo;
		}

		public string Name { get; }
		public NSObject Object { get; }
		public NSDictionary UserInfo { get; }
	}

	[Register ("NSNotificationCenter", true)]
	public class NSNotificationCenter : NSObject
	{
		sealed class Observer : NSObject
		{
			public string Name;
			public NSObject Sender;
			public NSObject Target;
			public Action<NSNotification> Handler;
		}

		readonly List<Observer> observers = new List<Observer> ();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify) => AddObserver (aName, notify, null);

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			var observer = new Observer { Name = aName, Sender = fromObject, Handler = notify };
			lock (observers)
				observers.Add (observer);
			return observer;
		}

		// The observer's method exported under the selector is called with the notification.
		public void AddObserver (NSObject observer, Selector aSelector, NSString aName, NSObject anObject)
		{
			var method = observer.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == aSelector.Name || m.GetCustomAttribute<ExportAttribute> ()?.Selector == aSelector.Name + ":");
			// An observer with no method exported under the selector is silently skipped when a
			// notification is posted here. On a Mac, sending it the selector raises an
			// unrecognized-selector exception.
			var entry = new Observer { Name = aName, Sender = anObject, Target = observer, Handler = n => method?.Invoke (observer, method.GetParameters ().Length == 1 ? new object [] { n } : null) };
			lock (observers)
				observers.Add (entry);
		}

		public void RemoveObserver (NSObject observer)
		{
			lock (observers) {
				observers.Remove (observer as Observer);
				observers.RemoveAll (o => o.Target == observer);
			}
		}

		public void PostNotificationName (string aName, NSObject anObject) => PostNotificationName (aName, anObject, null);

		public void PostNotificationName (string aName, NSObject anObject, NSDictionary aUserInfo) => PostNotification (new NSNotification (aName, anObject, aUserInfo));

		public void PostNotification (NSNotification notification)
		{
			Observer [] matching;
			lock (observers)
				matching = observers.Where (o => (o.Name == null || o.Name == notification.Name) && (o.Sender == null || o.Sender == notification.Object)).ToArray ();
			foreach (var observer in matching)
				observer.Handler (notification);
		}
	}
}
