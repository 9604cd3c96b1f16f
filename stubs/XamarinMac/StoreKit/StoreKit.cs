// Stands in for Apple's StoreKit framework on this host. No App Store answers here: a products request
// finds no products, nothing has been purchased, a restore finds nothing and a payment fails.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using ObjCRuntime;

namespace StoreKit
{
	public enum SKError : long
	{
		Unknown,
		ClientInvalid,
		PaymentCancelled,
		PaymentInvalid,
		PaymentNotAllowed,
		ProductNotAvailable,
	}

	public enum SKPaymentTransactionState : long
	{
		Purchasing,
		Purchased,
		Failed,
		Restored,
		Deferred,
	}

	public enum SKProductPeriodUnit : ulong
	{
		Day,
		Week,
		Month,
		Year,
	}

	[Register ("SKProductSubscriptionPeriod", true)]
	public class SKProductSubscriptionPeriod : NSObject
	{
		public nuint NumberOfUnits { get; }
		public SKProductPeriodUnit Unit { get; }
	}

	[Register ("SKProductDiscount", true)]
	public class SKProductDiscount : NSObject
	{
		public SKProductSubscriptionPeriod SubscriptionPeriod { get; }
	}

	[Register ("SKProduct", true)]
	public class SKProduct : NSObject
	{
		SKProduct ()
		{
		}

		public string ProductIdentifier { get; }
		public SKProductDiscount IntroductoryPrice { get; }
	}

	[Register ("SKPayment", true)]
	public class SKPayment : NSObject
	{
		SKPayment (string productIdentifier)
		{
			ProductIdentifier = productIdentifier;
		}

		public static SKPayment CreateFrom (SKProduct product) => new SKPayment (product.ProductIdentifier);

		public string ProductIdentifier { get; }
		public nint Quantity => 1;
	}

	[Register ("SKPaymentTransaction", true)]
	public class SKPaymentTransaction : NSObject
	{
		internal SKPaymentTransaction (SKPayment payment, SKPaymentTransactionState state, NSError error)
		{
			Payment = payment;
			TransactionState = state;
			Error = error;
		}

		public SKPayment Payment { get; }
		public SKPaymentTransactionState TransactionState { get; }
		public NSError Error { get; }
		public string TransactionIdentifier { get; }
		public NSDate TransactionDate { get; }
		public SKPaymentTransaction OriginalTransaction { get; }
	}

	[Register ("SKRequest", true)]
	public class SKRequest : NSObject
	{
		public SKRequestDelegate Delegate { get; set; }

		public virtual void Start ()
		{
		}

		public void Cancel ()
		{
		}
	}

	[Register ("SKRequestDelegate", false)]
	public class SKRequestDelegate : NSObject
	{
		public SKRequestDelegate ()
		{
		}

		protected SKRequestDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal SKRequestDelegate (NativeHandle handle) : base (handle)
		{
		}

		public virtual void RequestFinished (SKRequest request)
		{
		}

		public virtual void RequestFailed (SKRequest request, NSError error)
		{
		}
	}

	[Register ("SKProductsResponse", true)]
	public class SKProductsResponse : NSObject
	{
		internal SKProductsResponse (string [] invalidProducts)
		{
			InvalidProducts = invalidProducts;
		}

		public SKProduct [] Products { get; } = new SKProduct [0];
		public string [] InvalidProducts { get; }
	}

	[Register ("SKProductsRequestDelegate", false)]
	public abstract class SKProductsRequestDelegate : SKRequestDelegate
	{
		protected SKProductsRequestDelegate ()
		{
		}

		protected SKProductsRequestDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal SKProductsRequestDelegate (NativeHandle handle) : base (handle)
		{
		}

		public abstract void ReceivedResponse (SKProductsRequest request, SKProductsResponse response);
	}

	[Register ("SKProductsRequest", true)]
	public class SKProductsRequest : SKRequest
	{
		readonly string [] productIdentifiers;

		public SKProductsRequest (NSSet productIdentifiers)
		{
			this.productIdentifiers = productIdentifiers.Select (p => p.ToString ()).ToArray ();
		}

		// The store knows none of the products asked for.
		public override void Start ()
		{
			var target = Delegate;
			MainLoop.Post (() => {
				(target as SKProductsRequestDelegate)?.ReceivedResponse (this, new SKProductsResponse (productIdentifiers));
				target?.RequestFinished (this);
			});
		}
	}

	[Register ("SKPaymentTransactionObserver", false)]
	public abstract class SKPaymentTransactionObserver : NSObject
	{
		public abstract void UpdatedTransactions (SKPaymentQueue queue, SKPaymentTransaction [] transactions);

		public virtual void RemovedTransactions (SKPaymentQueue queue, SKPaymentTransaction [] transactions)
		{
		}

		public virtual void RestoreCompletedTransactionsFailedWithError (SKPaymentQueue queue, NSError error)
		{
		}

		public virtual void RestoreCompletedTransactionsFinished (SKPaymentQueue queue)
		{
		}
	}

	[Register ("SKPaymentQueue", true)]
	public class SKPaymentQueue : NSObject
	{
		readonly List<SKPaymentTransactionObserver> observers = new List<SKPaymentTransactionObserver> ();

		public static SKPaymentQueue DefaultQueue { get; } = new SKPaymentQueue ();

		public static bool CanMakePayments => false;

		public SKPaymentTransaction [] Transactions => new SKPaymentTransaction [0];

		public void AddTransactionObserver (SKPaymentTransactionObserver observer) => observers.Add (observer);

		public void RemoveTransactionObserver (SKPaymentTransactionObserver observer) => observers.Remove (observer);

		public void AddPayment (SKPayment payment)
		{
			var failed = new [] { new SKPaymentTransaction (payment, SKPaymentTransactionState.Failed, new NSError (new NSString ("SKErrorDomain"), (nint) (long) SKError.PaymentNotAllowed)) };
			foreach (var observer in observers.ToArray ())
				MainLoop.Post (() => observer.UpdatedTransactions (this, failed));
		}

		/// <summary>
		/// The body is empty, so the transaction is not removed and RemovedTransactions is never
		/// called, as StoreKit does once a transaction is finished.
		/// </summary>
		public void FinishTransaction (SKPaymentTransaction transaction)
		{
		}

		public void RestoreCompletedTransactions ()
		{
			foreach (var observer in observers.ToArray ())
				MainLoop.Post (() => observer.RestoreCompletedTransactionsFinished (this));
		}
	}
}
