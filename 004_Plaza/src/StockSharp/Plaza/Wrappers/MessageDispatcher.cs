/*
 * A COM-visible reply sink for asynchronous sends through the 32- and 64-bit gateway libraries.
 * Each reply is wrapped in that library's message adapter and passed with its error code and user
 * id to the action.
 */
namespace StockSharp.Plaza.Wrappers
{
	using System;
	using System.Runtime.InteropServices;

	[CLSCompliant(false)]
	[ComVisible(true)]
	public sealed class MessageDispatcher : P2ClientGateMTA32.IP2AsyncSendEvent2, P2ClientGateMTA64.IP2AsyncSendEvent2
	{
		private readonly Action<IGatewayMessage, uint, long> _action;

		internal MessageDispatcher(Action<IGatewayMessage, uint, long> action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			_action = action;
		}

		void P2ClientGateMTA32.IP2AsyncSendEvent2.SendAsync2Reply(P2ClientGateMTA32.CP2BLMessage anMessage, uint anErrorCode, long aiUserId)
		{
			_action(new P2MessageAdapter(anMessage), anErrorCode, aiUserId);
		}

		void P2ClientGateMTA64.IP2AsyncSendEvent2.SendAsync2Reply(P2ClientGateMTA64.CP2BLMessage anMessage, uint anErrorCode, long aiUserId)
		{
			_action(new BlMessage(anMessage), anErrorCode, aiUserId);
		}
	}
}
