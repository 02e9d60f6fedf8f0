// インアプリ課金
using System;
using Sce.PlayStation.Core.Services;

namespace Alvanix.rLib
{
	/// <summary>
	/// Error kinds for purchases. None is 0 and means no error; Max comes after every other kind.
	/// </summary>
	public enum rErrorKind
	{
		None = 0,
		NotAccess,
		PurchaseError,
		ConsumeError,
		Max,
	}

	// 取得商品一つ分
	public interface riInAppPurchaseProduct
	{
		string Label { get; }						//!< UI表示用の番号/ID
		string Name { get; }						//!< UI表示用の登録商品名
		string Price { get; }						//!< UI表示用の価格
		bool IsConsumable { get; }					//!< 消費期限の有無。trueが返ってきた場合は消費期限がある。
		bool IsTicketValid { get; }					//!< チケットは有効ですか
		int ConsumableTicketCount { get; }			//!< 現在のチケット数
	}

	/// <summary>
	/// Describes an in-app purchase service with product and ticket queries, purchase and consume
	/// selected by an int, a dialog that is started and then updated, and error state readable both
	/// as properties and through getter methods.
	/// </summary>
	public interface riPurchase : IDisposable
	{
		rErrorKind ErrorID { get; }
		string ErrorMessage { get; }

		void Initialize();
		void Update();
		void StartDialog();
		void UpdateDialog();
		void OnGetProductInfo();
		void OnGetProductInfo(string[] labels);
		void OnGetTicketInfo();

		bool Purchase(int Select);
		bool Consume(int Select);

		void CheckActionStart();

		void CheckActionResult();

		bool CheckBusyDialog();

		int  GetProductNum();

		riInAppPurchaseProduct GetProduct(int Select);

		bool GetProductInfoComplete();

		bool GetTicketInfoComplete();

		void InitError();

		rErrorKind GetErrorID();

		string GetErrorMessage();
	}
}
