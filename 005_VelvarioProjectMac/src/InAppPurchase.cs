/*
 * Wraps StoreKit product lookup, purchases and restores, and reports each outcome by posting
 * NSNotificationCenter notifications under the static names below. InAppPurchaseManager starts
 * requests and payments. CustomPaymentObserver takes StoreKit's transaction updates and routes
 * each one to CompleteTransaction, RestoreTransaction or FailedTransaction, and all three end in
 * FinishTransaction. The purchaseRequested flag is shared between the two classes and decides
 * whether a restored transaction raises a notification.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Velvario.ProjectMac.Dialogs;
using StoreKit;

namespace Velvario.ProjectMac
{
	[Foundation.Register]
	public class InAppPurchaseManager : SKProductsRequestDelegate
	{
		// IDs for each notification
		public static NSString InAppPurchaseManagerProductsFetchedNotification = new NSString("InAppPurchaseManagerProductsFetchedNotification");
		public static NSString InAppPurchaseManagerTransactionFailedNotification = new NSString("InAppPurchaseManagerTransactionFailedNotification");
		public static NSString InAppPurchaseManagerTransactionSucceededNotification = new NSString("InAppPurchaseManagerTransactionSucceededNotification");
		public static NSString InAppPurchaseManagerRequestFailedNotification = new NSString("InAppPurchaseManagerRequestFailedNotification");
		/// <summary>
		/// CompleteTransaction posts this for a new purchase, then FinishTransaction posts
		/// TransactionSucceeded, so a new purchase raises both notifications.
		/// </summary>
		public static NSString InAppPurchaseManagerPurchaseSucceededNotification = new NSString("InAppPurchaseManagerPurchaseSucceededNotification");
		public static NSString InAppPurchaseManagerRestorationSucceededNotification = new NSString("InAppPurchaseManagerRestorationSucceededNotification");
		/// <summary>
		/// Each RequestProductData call replaces the previous request held here.
		/// </summary>
		private SKProductsRequest productsRequest;
        public static Action Done { get; set; }

		// Boolean value to determine if a transaction is pending
		public bool purchaseRequested;

		public InAppPurchaseManager()
		{
		}
		/// <summary>
		/// These constructors let the runtime wrap an existing native object.
		/// </summary>
		public InAppPurchaseManager(ObjCRuntime.NativeHandle handle) : base(handle)
		{
		}
		public InAppPurchaseManager(Foundation.NSObjectFlag flag) : base(flag)
		{
		}

		public bool CanMakePayments()
		{
			return SKPaymentQueue.CanMakePayments;
		}

		public void RequestProductData(List<string> productIds)
		{
			// Duplicate IDs collapse into one entry in the set, and an empty list produces an
			// empty request.
			var productIdentifiers = new NSString[productIds.Count];
			for (int i = 0; i < productIds.Count; i++)
			{
				productIdentifiers[i] = new NSString(productIds[i]);
			}
			var productIdentifiersSet = NSSet.MakeNSObjectSet<NSString>(productIdentifiers);

			//Initiates the request object with our set of Product IDs
			productsRequest = new SKProductsRequest(productIdentifiersSet);

			//Sets our delegate and starts it
			productsRequest.Delegate = this;
			productsRequest.Start();
		}

		/// <summary>
		/// Builds a dictionary that maps product ID to SKProduct and posts it as the notification's
		/// userInfo. For example, products A and B give {A: productA, B: productB}. When no valid
		/// product comes back, userInfo stays null, so listeners must handle a null dictionary.
		/// Invalid IDs are only logged.
		/// </summary>
		public override void ReceivedResponse(SKProductsRequest request, SKProductsResponse response)
		{
			try
			{
				var products = response.Products;

				//Will compare all our valid products that we got back from the productsRequest and put them into a dictionary for usage to make our payments later
				NSDictionary userInfo = null;
				if (products.Length > 0)
				{
					var productIdentifiersArray = new NSObject[response.Products.Length];
					var productsArray = new NSObject[response.Products.Length];
					for (var i = 0; i < response.Products.Length; i++)
					{
						productIdentifiersArray[i] = new NSString(response.Products[i].ProductIdentifier);
						productsArray[i] = response.Products[i];
					}

					userInfo = NSDictionary.FromObjectsAndKeys(productsArray, productIdentifiersArray);
				}


				NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerProductsFetchedNotification, this, userInfo);

				foreach (var invalidProductId in response.InvalidProducts)
				{
					Console.WriteLine("Invalid product id: " + invalidProductId);
				}
			}
			catch (Exception ex)
			{
				// If the exception happens before the post, listeners receive no notification at
				// all.
				Console.WriteLine("Couldn't load mpp+ data - maybe no internet?");
			}
		}

		// Custom method for making a payment for a specific product
		public void PurchaseProduct(SKProduct appStoreProduct)
		{
			purchaseRequested = true;
			Console.WriteLine("PurchaseProduct " + appStoreProduct.ProductIdentifier);

			// The result does not come back here. It arrives later through the payment observer's
			// UpdatedTransactions.
			var newPayment = SKPayment.CreateFrom(appStoreProduct);
			SKPaymentQueue.DefaultQueue.AddPayment(newPayment);
		}

		public void CompleteTransaction(SKPaymentTransaction transaction)
		{
            Console.WriteLine("CompleteTransaction " + transaction.TransactionIdentifier);

            // Listeners find the transaction under the key "transaction".
            NSDictionary userInfo = NSDictionary.FromObjectsAndKeys(new NSObject[] { transaction }, new NSObject[] { new NSString("transaction")});
            NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerPurchaseSucceededNotification, this, userInfo);


			FinishTransaction(transaction, true);
		}
		public void RestoreTransaction(SKPaymentTransaction transaction)
		{
			// With no purchase pending, a restored transaction is finished without a notification.
			// The observer clears the flag during multi-transaction batches to get exactly that.
			if(purchaseRequested)
			NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerRestorationSucceededNotification, this);
			FinishTransaction(transaction, true);
		}

		public void FailedTransaction(SKPaymentTransaction transaction)
		{
            if (transaction.Error != null)
			{
				// Cancelled and other errors differ only in what is logged. Both end as a failed
				// finish.
				if (transaction.Error.Code == (long)SKError.PaymentCancelled)
				{
					Console.WriteLine("User CANCELLED FailedTransaction Code=" + transaction.Error.Code + " " + transaction.Error.LocalizedDescription);
				}
				else
				{
					Console.WriteLine("FailedTransaction Code=" + transaction.Error.Code + " " + transaction.Error.LocalizedDescription);
				}
			}
			FinishTransaction(transaction, false);
		}

		public void FinishTransaction(SKPaymentTransaction transaction, bool wasSuccessful)
		{
			Console.WriteLine("FinishTransaction " + wasSuccessful);
			// remove the transaction from the payment queue.
			SKPaymentQueue.DefaultQueue.FinishTransaction(transaction);
			purchaseRequested = false;
			// The pool releases the native objects created for the notification.
			using (NSAutoreleasePool pool = new NSAutoreleasePool())
			{
				NSDictionary userInfo = NSDictionary.FromObjectsAndKeys(new NSObject[] { transaction }, new NSObject[] { new NSString("transaction") });

				if (wasSuccessful)
				{
					NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerTransactionSucceededNotification, this, userInfo);
				}
				else
				{
					NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerTransactionFailedNotification, this, userInfo);

				}
			}
		}

		public override void RequestFailed(SKRequest request, NSError error)
		{
			Console.WriteLine(" ** InAppPurchaseManager RequestFailed() " + error.LocalizedDescription);
			using (NSAutoreleasePool pool = new NSAutoreleasePool())
			{
				NSDictionary userInfo = NSDictionary.FromObjectsAndKeys(new NSObject[] { error }, new NSObject[] { new NSString("error") });

				NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerRequestFailedNotification, this, userInfo);
			}
		}

		public void Restore()
		{
            Console.WriteLine(" ** InAppPurchaseManager Restore()");
            // The observer moves this state to UpdateTransactions when updates arrive.
            RestoreInfoDialog.Instance.State = RestoreStateEnum.Started;
			// No need to ReceivedResponse... we just request and the observer queue will populate as necessary.
			SKPaymentQueue.DefaultQueue.RestoreCompletedTransactions();
		}
	}

	/// <summary>
	/// Uses the same manager instance for every transaction, so it shares that manager's
	/// purchaseRequested flag.
	/// </summary>
	internal class CustomPaymentObserver : SKPaymentTransactionObserver
	{
		readonly InAppPurchaseManager theManager;
		public CustomPaymentObserver(InAppPurchaseManager manager)
		{
			theManager = manager;
		}

		public override void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions)
		{
            Console.WriteLine("UpdatedTransactions");
            // This state is set on every update batch, including ordinary purchases.
            RestoreInfoDialog.Instance.State = RestoreStateEnum.UpdateTransactions;
			foreach (SKPaymentTransaction transaction in transactions)
			{
				var wasPurchaseRequested = false;
				// Restore() upsets the bool and avoids my dialogue.
				if (transactions.Length > 1 && theManager.purchaseRequested == true)
				{
					theManager.purchaseRequested = false;
					wasPurchaseRequested = true;
				}
				switch (transaction.TransactionState)
				{
					case SKPaymentTransactionState.Purchased:
						// A purchase that carries an original transaction is treated as a restore,
						// not a new purchase.
						if (transaction.OriginalTransaction == null)
							theManager.CompleteTransaction(transaction);
						else
							theManager.RestoreTransaction(transaction);
						break;
					case SKPaymentTransactionState.Failed:
						theManager.FailedTransaction(transaction);
						break;
					case SKPaymentTransactionState.Restored:
						theManager.RestoreTransaction(transaction);
						break;
					// Other states, such as purchasing or deferred, are neither handled nor
					// finished here.
					default:
						break;
				}

				if (wasPurchaseRequested == true)
				{
					theManager.purchaseRequested = true;
				}
			}
		}

		public override void RestoreCompletedTransactionsFinished(SKPaymentQueue queue)
		{
            Console.WriteLine("RestoreCompletedTransactionsFinished");
			// This notice is posted whatever purchaseRequested holds, and the observer, not the
			// manager, is the sender.
			NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManager.InAppPurchaseManagerRestorationSucceededNotification, this);
        }

		public override void RestoreCompletedTransactionsFailedWithError(SKPaymentQueue queue, NSError error)
		{
            Console.WriteLine("RestoreCompletedTransactionsFailedWithError: " + error.Description);
            // A cancelled restore stays silent. Any other error shows a modal alert on the main
            // thread.
            if ((SKError)error.Code != SKError.PaymentCancelled)
			{
				InvokeOnMainThread(() =>
				{
					NSAlert alert = new NSAlert()
					{
						MessageText = "Error: " + error.LocalizedDescription,
					};

					alert.RunModal();
				});
			}
		}
	}
}
