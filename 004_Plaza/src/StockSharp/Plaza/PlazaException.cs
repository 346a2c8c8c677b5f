/*
 * Wraps P2 API failures in an exception that keeps a numeric error code, taken either from a
 * COMException or given directly; both constructors build the text through BuildMessage.
 */
namespace StockSharp.Plaza
{
	using System;
	using System.Runtime.InteropServices;

	using Ecng.Common;

	/// <summary>
	/// Исключение, создаваемое при ошибках работы обертки за P2 API.
	/// </summary>
	public class PlazaException : ApplicationException
	{
		/// <summary>
		/// ErrorCode and the description appended to the message both come from the COM exception.
		/// </summary>
		internal PlazaException(string message, COMException ex)
			: base(BuildMessage(message, ex.ErrorCode, ErrorMessages.GetErrorMessage(ex)), ex)
		{
			ErrorCode = ex.ErrorCode;
		}

		internal PlazaException(int errorCode, string message)
			: base(BuildMessage("Ошибка Plaza {0}: {1}", errorCode, message))
		{
			ErrorCode = errorCode;
		}

		/// <summary>
		/// Код ошибки.
		/// </summary>
		public int ErrorCode { get; private set; }

		private static string BuildMessage(string message, int errorCode, string desc)
		{
			// A null or empty message throws ArgumentNullException.
			if (message.IsEmpty())
				throw new ArgumentNullException("message");

			return StringHelper.Put("Ошибка {0} (код {1}). {2}", message, errorCode, desc);
		}
	}
}
