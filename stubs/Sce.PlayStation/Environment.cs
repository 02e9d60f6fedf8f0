// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.Core.Environment): system events,
// memory dump, system parameters and a text input dialog answered through a static call.
using System;
using System.Globalization;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
		public static void CheckEvents() { }
	}

	public static class SystemMemory
	{
		public static void Dump()
		{
			Console.WriteLine("managed memory in use: {0} bytes", GC.GetTotalMemory(false));
		}
	}

	public enum GamePadButtonMeaning { Type1, Type2 }

	public static class SystemParameters
	{
		public static string Language { get { return CultureInfo.CurrentCulture.Name; } }

		/// <summary>Type1: circle is enter. The system setting, as the program gave it.</summary>
		public static GamePadButtonMeaning GamePadButtonMeaning { get; set; }
	}

	public enum CommonDialogState : byte { None, Running, Finished }
	public enum CommonDialogResult : byte { OK, Canceled, Aborted, Error }
	public enum TextInputMode : byte { Normal, Ascii, Password }

	public class TextInputDialog : IDisposable
	{
		private static TextInputDialog sOpen;

		public CommonDialogState State { get; private set; }
		public CommonDialogResult Result { get; private set; }
		public TextInputMode Mode { get; set; }
		public string Text { get; set; }

		public void Open()
		{
			if (State == CommonDialogState.Running)
				throw new InvalidOperationException("the dialog is already open");
			State = CommonDialogState.Running;
			sOpen = this;
		}

		public void Abort()
		{
			if (State != CommonDialogState.Running) return;
			Finish(CommonDialogResult.Aborted);
		}

		/// <summary>The user's answer to the open dialog: the typed text, or null to cancel.</summary>
		public static void Answer(string text)
		{
			TextInputDialog dialog = sOpen;
			if (dialog == null) return;
			if (text != null) dialog.Text = text;
			dialog.Finish(text != null ? CommonDialogResult.OK : CommonDialogResult.Canceled);
		}

		public void Dispose()
		{
			if (sOpen == this) sOpen = null;
		}

		private void Finish(CommonDialogResult result)
		{
			Result = result;
			State = CommonDialogState.Finished;
			if (sOpen == this) sOpen = null;
		}
	}
}
