/*
 * Drives the platform's in-app purchase dialog as a small state machine polled from Update, and
 * wraps its products behind riInAppPurchaseProduct. The caller requests product or ticket info,
 * calls StartDialog, and then calls Purchase or Consume with a product index. Each request marks
 * the dialog busy, and UpdateDialog waits while it is running. When a purchase or consume finishes
 * with ticket info available, the ticket state saved at the start is compared with the new one to
 * decide whether to call the purchased or consumed handler. Failures are reported through ErrorID
 * and ErrorMessage.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Services;

namespace Alvanix.rLib
{
	/// <summary>
	/// Read-only view of one store product.
	/// </summary>
	public class rPSMInAppPurchaseProduct : riInAppPurchaseProduct
	{
		private InAppPurchaseProduct _product = null;
		public string Label { get { return _product.Label; } }
		public string Name { get { return _product.Name; } }
		public string Price { get { return _product.Price; } }
		public bool IsConsumable { get { return (_product.TicketType == InAppPurchaseTicketType.Consumable); } }
		public bool IsTicketValid { get { return _product.IsTicketValid; } }
		public int ConsumableTicketCount { get { return _product.ConsumableTicketCount; } }

		public rPSMInAppPurchaseProduct(InAppPurchaseProduct product)
		{
			_product = product;
		}
	}

	public class rPSMPurchase : riPurchase, IDisposable
	{
		public rErrorKind ErrorID { get; protected set; }
		public string ErrorMessage { get; protected set; }
		/// <summary>
		/// Records whether the last Purchase or Consume call was a purchase or a consume, so that
		/// an error can be tied to it.
		/// </summary>
		public AfterProc ErrorAfterProc { get; private set; }

		public enum AfterProc
		{
			Purchase,
			Consume,
			Max,
		}

		public delegate void PurchaseHandler(rPSMInAppPurchaseProduct product);
		public delegate void ConsumeHandler(rPSMInAppPurchaseProduct product, int count);
		private PurchaseHandler Purchased = null;
		private ConsumeHandler Consumed = null;

		/// <summary>
		/// Stop rejects Purchase and Consume, while Start and Ready accept them; Action waits for
		/// one to finish, then moves to Ready when ticket info is complete and back to Start
		/// otherwise.
		/// </summary>
		private enum DialogSequence
		{
			Stop,
			Start,
			Ready,
			Action
		};
		private InAppPurchaseDialog _dialog = null;
		/// <summary>
		/// Set when a dialog call is issued, and cleared by UpdateDialog once the dialog stops
		/// running.
		/// </summary>
		private bool _dialogIsBusy;
		private int _selectedItem;
		private DialogSequence _dialogSequence;
		private InAppPurchaseCommand _actionCommand;
		private string _actionLabel;
		private bool _actionTicketIsOK;
		private int _actionTicketCount;
		/// <summary>
		/// Once set by an info request, a finished dialog with a non-OK result stops the sequence
		/// with an access error.
		/// </summary>
		private bool _dialogCheck;

		public rPSMPurchase(PurchaseHandler onPurchased = null, ConsumeHandler onConsumed = null)
		{
			if (onPurchased != null) { Purchased = onPurchased; }
			if (onConsumed != null) { Consumed = onConsumed; }
			InitializeDialog();
			InitError();
		}

		public void Dispose()
		{
			if (_dialog != null) _dialog.Dispose();
		}

		public void Initialize()
		{
			InitializeDialog();
		}

		public void Update()
		{
			UpdateDialog();
		}

		/// <summary>
		/// Must be called before Purchase or Consume, which refuse while the sequence is Stop.
		/// </summary>
		public void StartDialog()
		{
			_dialogSequence = DialogSequence.Start;
			_dialogIsBusy = false;
		}

		private void InitializeDialog()
		{
			_dialog = new InAppPurchaseDialog();
			_dialogSequence = DialogSequence.Stop;
			_dialogIsBusy = false;
			_selectedItem = -1;
			_dialogCheck = false;
		}

		public void UpdateDialog()
		{
			bool dialogFinished = false;
			if (_dialogIsBusy)
			{
				// While the dialog is running nothing else is checked; on the first update after
				// it stops, dialogFinished is true.
				if (_dialog.State == CommonDialogState.Running) return;
				_dialogIsBusy = false;
				dialogFinished = true;
			}

			if (_dialogCheck)
			{
				if (dialogFinished && _dialog.Result != CommonDialogResult.OK)
				{
					ErrorID = rErrorKind.NotAccess;
					ErrorMessage = "Sorry. We cannot access the store now.";
					_dialogSequence = DialogSequence.Stop;
					return;
				}
			}

			switch (_dialogSequence)
			{
				case DialogSequence.Stop:
					break;

				case DialogSequence.Start:
					if (dialogFinished)
					{
						if (_dialog.Result != CommonDialogResult.OK)
						{
							ErrorID = rErrorKind.NotAccess;
							ErrorMessage = "Sorry. We cannot access the store now.";
							_dialogSequence = DialogSequence.Stop;
							return;
						}
					}
					break;

				case DialogSequence.Ready:
					break;

				case DialogSequence.Action:
					if (dialogFinished)
					{
						if (_dialog.IsTicketInfoComplete)
						{
							this.CheckActionResult();
							_dialogSequence = DialogSequence.Ready;
						}
						else
						{
							_dialogSequence = DialogSequence.Start;
						}
					}
					break;
			}
		}

		public void OnGetProductInfo()
		{
			OnGetProductInfo(null);
		}
		public void OnGetProductInfo(string[] labels)
		{
			_dialog.GetProductInfo(labels);
			_dialogIsBusy = true;
			_dialogCheck = true;
		}
		public void OnGetTicketInfo()
		{
			_dialog.GetTicketInfo();
			_dialogIsBusy = true;
			_dialogCheck = true;
		}
		/// <summary>
		/// A negative index is stored as -2 and rejected, and a valid index is captured by
		/// CheckActionStart, which resets it to -1. Any exception from the dialog call is reported
		/// as a purchase error, and false is returned.
		/// </summary>
		public bool Purchase(int Select)
		{
			_selectedItem = Select;
			ErrorAfterProc = AfterProc.Purchase;
			if (_selectedItem < 0)
			{
				_selectedItem = -2;
				return false;
			}
			if (_dialogSequence == DialogSequence.Stop)
			{
				return false;
			}
			try
			{
				_dialog.Purchase(_dialog.ProductList[_selectedItem].Label);
				_dialogSequence = DialogSequence.Action;
				_dialogIsBusy = true;
				this.CheckActionStart();
			}
			catch (Exception e)
			{
				ErrorID = rErrorKind.PurchaseError;
				ErrorMessage = e.ToString();
				return false;
			}
			return true;
		}
		/// <summary>
		/// Mirrors Purchase for consumable tickets, reporting ConsumeError on failure.
		/// </summary>
		public bool Consume(int Select)
		{
			_selectedItem = Select;
			ErrorAfterProc = AfterProc.Consume;
			if (_selectedItem < 0)
			{
				_selectedItem = -2;
				return false;
			}
			if (_dialogSequence == DialogSequence.Stop)
			{
				return false;
			}
			try
			{
				_dialog.Consume(_dialog.ProductList[_selectedItem].Label);
				_dialogSequence = DialogSequence.Action;
				_dialogIsBusy = true;
				this.CheckActionStart();
			}
			catch (Exception e)
			{
				ErrorID = rErrorKind.ConsumeError;
				ErrorMessage = e.ToString();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Snapshots the dialog's command and the product's ticket state right after the call, so
		/// CheckActionResult can compare before and after; the product is later looked up again by
		/// label.
		/// </summary>
		public void CheckActionStart()
		{
			InAppPurchaseProduct product = _dialog.ProductList[_selectedItem];
			_actionCommand = _dialog.Command;
			_actionLabel = product.Label;
			_actionTicketIsOK = product.IsTicketValid;
			_actionTicketCount = product.ConsumableTicketCount;
			_selectedItem = -1;
		}

		public void CheckActionResult()
		{
			// The command is taken and cleared first, so a second call without a new action
			// returns at once.
			InAppPurchaseCommand actionCommand = _actionCommand;
			bool notify = false;
			_actionCommand = InAppPurchaseCommand.None;
			if (actionCommand == InAppPurchaseCommand.None) return;
			rPSMInAppPurchaseProduct product = new rPSMInAppPurchaseProduct(_dialog.ProductList[_actionLabel]);

			bool isConsumable = product.IsConsumable;
			// Ticket state becomes a count: no valid ticket is 0, a valid non-consumable is 1, and
			// a consumable uses its ticket count.
			int beforeCount = !_actionTicketIsOK ? 0 : !isConsumable ? 1 : _actionTicketCount;
			int afterCount = !product.IsTicketValid ? 0 : !isConsumable ? 1 : product.ConsumableTicketCount;
			bool isPurchase = (actionCommand == InAppPurchaseCommand.Purchase);

			// Example: a consumable with 3 tickets before and 5 after a purchase gives 2 and calls
			// Purchased; 3 before and 2 after a consume gives 1 and calls Consumed with 1. A
			// result of zero or less sets the matching error.
			int actionCount = isPurchase ? afterCount - beforeCount : beforeCount - afterCount;
			if (actionCount > 0)
			{
				if (isPurchase && Purchased != null) { Purchased(product); }
				if (!isPurchase && Consumed != null) { Consumed(product, actionCount); }
				notify = true;
			}

			if (!notify)
			{
				if (isPurchase) { ErrorID = rErrorKind.PurchaseError; ErrorMessage = "Purchase failured"; }
				else { ErrorID = rErrorKind.ConsumeError; ErrorMessage = "Consume failured"; }
			}
		}

		public bool CheckBusyDialog()
		{
			return _dialogIsBusy;
		}

		public int GetProductNum()
		{
			return (_dialog.ProductList.Count);
		}
		public riInAppPurchaseProduct GetProduct(int Select)
		{
			return new rPSMInAppPurchaseProduct(_dialog.ProductList[Select]);
		}
		public bool GetProductInfoComplete()
		{
			return (_dialog.IsProductInfoComplete);
		}
		public bool GetTicketInfoComplete()
		{
			return (_dialog.IsTicketInfoComplete);
		}
		public void InitError()
		{
			ErrorID = rErrorKind.None;
			ErrorMessage = null;
		}
		public rErrorKind GetErrorID()
		{
			return ErrorID;
		}
		public string GetErrorMessage()
		{
			return ErrorMessage;
		}
	}
}
