// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.Core.Services): account id from this
// machine, and a store that answers unpaid: its catalogue is empty and no ticket is valid unless a test's
// own call (AddProduct, Grant) says otherwise. A request runs until the program next reads State.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Sce.PlayStation.Core.Environment;

namespace Sce.PlayStation.Core.Services
{
	public static class AccountInformation
	{
		public static byte[] UniqueID
		{
			get
			{
				const string machineId = "/etc/machine-id";
				string id = File.Exists(machineId) ? File.ReadAllText(machineId).Trim() : System.Environment.MachineName;
				return Encoding.UTF8.GetBytes(id);
			}
		}
	}

	public enum InAppPurchaseTicketType { Normal, Consumable }
	public enum InAppPurchaseCommand { None, Purchase, Consume }

	public class InAppPurchaseProduct
	{
		public string Label { get; internal set; }
		public string Name { get; internal set; }
		public string Price { get; internal set; }
		public InAppPurchaseTicketType TicketType { get; internal set; }
		public bool IsTicketValid { get; internal set; }
		public int ConsumableTicketCount { get; internal set; }
	}

	public class InAppPurchaseProductList
	{
		private readonly List<InAppPurchaseProduct> _list = new List<InAppPurchaseProduct>();

		public int Count { get { return _list.Count; } }
		public InAppPurchaseProduct this[int index] { get { return _list[index]; } }
		public InAppPurchaseProduct this[string label]
		{
			get
			{
				InAppPurchaseProduct p = _list.Find(x => x.Label == label);
				if (p == null) throw new ArgumentException("no such product: " + label);
				return p;
			}
		}

		internal void Reset(IEnumerable<InAppPurchaseProduct> products)
		{
			_list.Clear();
			_list.AddRange(products);
		}
	}

	public class InAppPurchaseDialog : IDisposable
	{
		private static readonly List<InAppPurchaseProduct> sCatalogue = new List<InAppPurchaseProduct>();
		private static readonly HashSet<string> sGranted = new HashSet<string>();

		private CommonDialogState _state;
		private Action _pending;

		/// <summary>Reading it finishes the running request, as if the user had answered.</summary>
		public CommonDialogState State
		{
			get
			{
				if (_pending != null)
				{
					Action pending = _pending;
					_pending = null;
					pending();
					Result = CommonDialogResult.OK;
					_state = CommonDialogState.Finished;
				}
				return _state;
			}
		}
		public CommonDialogResult Result { get; private set; }
		public InAppPurchaseCommand Command { get; private set; }
		public bool IsProductInfoComplete { get; private set; }
		public bool IsTicketInfoComplete { get; private set; }
		public InAppPurchaseProductList ProductList { get; private set; }

		public InAppPurchaseDialog()
		{
			ProductList = new InAppPurchaseProductList();
		}

		/// <summary>A test's call: puts a product into the store's catalogue, with no valid ticket.</summary>
		public static void AddProduct(string label, string name, string price, InAppPurchaseTicketType type)
		{
			sCatalogue.RemoveAll(p => p.Label == label);
			sCatalogue.Add(new InAppPurchaseProduct { Label = label, Name = name, Price = price, TicketType = type });
		}

		/// <summary>A test's call: lets the next Purchase or Consume of this product take effect.</summary>
		public static void Grant(string label)
		{
			sGranted.Add(label);
		}

		/// <summary>A test's call: empties the catalogue and the grants.</summary>
		public static void ClearStore()
		{
			sCatalogue.Clear();
			sGranted.Clear();
		}

		public void GetProductInfo(string[] labels)
		{
			Start(InAppPurchaseCommand.None, () =>
			{
				ProductList.Reset(sCatalogue.FindAll(p => labels == null || Array.IndexOf(labels, p.Label) >= 0));
				IsProductInfoComplete = true;
			});
		}

		public void GetTicketInfo()
		{
			Start(InAppPurchaseCommand.None, () => IsTicketInfoComplete = true);
		}

		public void Purchase(string label)
		{
			InAppPurchaseProduct p = ProductList[label];
			Start(InAppPurchaseCommand.Purchase, () =>
			{
				if (!sGranted.Remove(label)) return;
				p.IsTicketValid = true;
				if (p.TicketType == InAppPurchaseTicketType.Consumable) p.ConsumableTicketCount++;
			});
		}

		public void Consume(string label)
		{
			InAppPurchaseProduct p = ProductList[label];
			Start(InAppPurchaseCommand.Consume, () =>
			{
				if (!sGranted.Remove(label) || p.ConsumableTicketCount <= 0) return;
				p.ConsumableTicketCount--;
				p.IsTicketValid = 0 < p.ConsumableTicketCount;
			});
		}

		public void Dispose() { }

		private void Start(InAppPurchaseCommand command, Action request)
		{
			if (_state == CommonDialogState.Running)
				throw new InvalidOperationException("the store dialog is busy");
			Command = command;
			_state = CommonDialogState.Running;
			_pending = request;
		}
	}
}
