/*
 * Checks the platform wrappers: rKeyboard's dialog states and results, rPSMPurchase's product,
 * ticket, purchase and consume flow, and rTerminal's language, unique id and enter-button
 * readings. The test sets each outcome beforehand through static calls such as
 * TextInputDialog.Answer, InAppPurchaseDialog.AddProduct and Grant. It then reads the wrapper's
 * state or calls its Update to see the result. The store is cleared before and after the purchase
 * test so that no product or grant carries over.
 */
using System;
using System.Globalization;
using Alvanix.rLib;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Services;
using Xunit;

namespace rLib.Tests
{
	public class SystemTests
	{
		[Fact]
		public void KeyboardOpensAndReportsTheAnswer()
		{
			using (var keyboard = new rKeyboard())
			{
				keyboard.Mode = rDialogInputMode.Password;
				keyboard.Text = "start";
				Assert.Equal(rDialogState.None, keyboard.State);
				keyboard.Open();
				Assert.Equal(rDialogState.Running, keyboard.State);
				// Answering finishes the dialog with OK and copies the typed text into Text. Mode
				// stays Password.
				TextInputDialog.Answer("typed");
				Assert.Equal(rDialogState.Finished, keyboard.State);
				Assert.Equal(rDialogResult.OK, keyboard.Result);
				Assert.Equal("typed", keyboard.Text);
				Assert.Equal(rDialogInputMode.Password, keyboard.Mode);

				keyboard.Open();
				// A null answer cancels and leaves the previous Text unchanged.
				TextInputDialog.Answer(null);
				Assert.Equal(rDialogResult.Canceled, keyboard.Result);
				Assert.Equal("typed", keyboard.Text);
				keyboard.Open();
				// Aborting an open dialog yields Aborted.
				keyboard.Abort();
				Assert.Equal(rDialogResult.Aborted, keyboard.Result);
			}
		}

		[Fact]
		public void PurchaseAnswersUnpaidUnlessTheStoreGrantsIt()
		{
			InAppPurchaseDialog.ClearStore();
			rPSMInAppPurchaseProduct bought = null;
			int consumed = 0;
			var purchase = new rPSMPurchase(p => bought = p, (p, n) => consumed += n);
			// Before any product info is fetched, purchases at index 0 and -1 are refused.
			Assert.False(purchase.Purchase(0));
			Assert.False(purchase.Purchase(-1));

			purchase.StartDialog();
			purchase.OnGetProductInfo();
			// The dialog stays busy until Update processes the request.
			Assert.True(purchase.CheckBusyDialog());
			purchase.Update();
			Assert.True(purchase.GetProductInfoComplete());
			Assert.Equal(0, purchase.GetProductNum());
			Assert.False(purchase.Purchase(0));
			// With an empty store there is no product 0, so the purchase fails with PurchaseError.
			Assert.Equal(rErrorKind.PurchaseError, purchase.GetErrorID());

			InAppPurchaseDialog.AddProduct("gem", "Gem", "1.00", InAppPurchaseTicketType.Consumable);
			// InitError clears the previous error before the next request.
			purchase.InitError();
			purchase.OnGetProductInfo(new[] { "gem" });
			purchase.Update();
			purchase.OnGetTicketInfo();
			purchase.Update();
			Assert.True(purchase.GetTicketInfoComplete());
			Assert.Equal("Gem", purchase.GetProduct(0).Name);
			Assert.True(purchase.GetProduct(0).IsConsumable);
			// Purchase starts the request and returns true, but without a grant Update reports
			// PurchaseError and the bought callback never runs.
			Assert.True(purchase.Purchase(0));
			purchase.Update();
			Assert.Null(bought);
			Assert.Equal(rErrorKind.PurchaseError, purchase.ErrorID);
			Assert.Equal("Purchase failured", purchase.GetErrorMessage());

			// With a grant, the callback receives the product and its ticket count becomes 1.
			InAppPurchaseDialog.Grant("gem");
			purchase.InitError();
			Assert.True(purchase.Purchase(0));
			purchase.Update();
			Assert.Equal("gem", bought.Label);
			Assert.Equal(1, purchase.GetProduct(0).ConsumableTicketCount);
			Assert.Equal(rErrorKind.None, purchase.ErrorID);

			// Consume also needs a grant: without one, Update sets ConsumeError and consumed stays
			// 0. With one, the callback adds 1 and the ticket is no longer valid.
			Assert.True(purchase.Consume(0));
			purchase.Update();
			Assert.Equal(0, consumed);
			Assert.Equal(rErrorKind.ConsumeError, purchase.ErrorID);
			InAppPurchaseDialog.Grant("gem");
			Assert.True(purchase.Consume(0));
			purchase.Update();
			Assert.Equal(1, consumed);
			Assert.False(purchase.GetProduct(0).IsTicketValid);
			purchase.Dispose();
			InAppPurchaseDialog.ClearStore();
		}

		[Fact]
		public void TerminalReadsLanguageIdAndEnterButtonFromTheSystem()
		{
			// The culture is restored in finally so the switch cannot leak into other tests.
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
				// ja-JP reads as Japanese, en-GB as English, and fr-FR as Etc.
				Assert.Equal(rTerminal.Lang.Japanese, rTerminal.Language);
				CultureInfo.CurrentCulture = new CultureInfo("en-GB");
				Assert.Equal(rTerminal.Lang.English, rTerminal.Language);
				CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
				Assert.Equal(rTerminal.Lang.Etc, rTerminal.Language);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
			// The id is non-empty and stable across reads.
			Assert.NotEmpty(rTerminal.UniqueID);
			Assert.Equal(rTerminal.UniqueID, rTerminal.UniqueID);
			// Type1 button meaning makes circle the enter button, and Type2 does not.
			SystemParameters.GamePadButtonMeaning = GamePadButtonMeaning.Type1;
			Assert.True(rTerminal.IsEnterWithCircle);
			SystemParameters.GamePadButtonMeaning = GamePadButtonMeaning.Type2;
			Assert.False(rTerminal.IsEnterWithCircle);
		}
	}
}
