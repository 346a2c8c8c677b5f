/*
 * Adapts the 32-bit client gate's COM record and business message types to the IValueLookup and
 * IDataStore interfaces. It wraps the 64-bit message factory as an IStorageProvider. It also
 * routes asynchronous replies of either bit width to one callback. MessageDispatcher implements
 * both reply interfaces and wraps each reply in the wrapper of its own width, so the callback sees
 * only IDataStore.
 */
using System;

using StockSharp.Localization;
using StockSharp.Plaza.Native.ClientGate;

/// <summary>
/// 32-bit twin of <see cref="RecordValueAccessor"/>.
/// </summary>
sealed class PlazaRecordAdapter : IValueLookup
{
	private readonly P2ClientGateMTA32.CP2Record _record;

	public PlazaRecordAdapter(P2ClientGateMTA32.CP2Record record)
	{
		_record = record;
	}

	object IValueLookup.GetValue(uint index)
	{
		// Reads a field by its position through the record's IP2Record interface.
		return ((P2ClientGateMTA32.IP2Record)_record).GetValAsVariantByIndex(index);
	}
}

/// <summary>
/// 32-bit twin of <see cref="BusinessMessageWrapper"/>.
/// </summary>
sealed class BlMessageWrapper : IDataStore
{
	private readonly P2ClientGateMTA32.CP2BLMessage _message;

	public BlMessageWrapper(P2ClientGateMTA32.CP2BLMessage message)
	{
		_message = message;
	}

	string IDataStore.GetName() => _message.DestAddr;

	void IDataStore.SetName(string value) => _message.DestAddr = value;

	void IDataStore.SetProperty(string name, object value) => _message.set_Field(name, value);

	object IDataStore.GetProperty(string name) => _message.get_Field(name);

	void IDataStore.Load(IStreamSession connection, long timeOut, MessageDispatcher messageDispatcher, long userParam)
	{
		// This check comes before the cast to uint, which would otherwise turn -1 into 4294967295.
		if (timeOut < 0)
			throw new ArgumentException(LocalizedStrings.Str2796, nameof(timeOut));

		// The connection must be a PlazaConnection, or the cast throws InvalidCastException. The
		// reply arrives later through messageDispatcher, not as a return value.
		_message.SendAsync2(((PlazaConnection)connection).Connection, (uint)timeOut, messageDispatcher, userParam);
	}

	IDataStore IDataStore.Send(IStreamSession connection, long timeOut)
	{
		if (timeOut < 0)
			throw new ArgumentException(LocalizedStrings.Str2796, nameof(timeOut));

		// Sends and waits up to the timeout. The reply is returned in a new 32-bit wrapper.
		return new BlMessageWrapper(_message.Send(((PlazaConnection)connection).Connection, (uint)timeOut));
	}
}

/// <summary>
/// 64-bit twin of <see cref="MessageFactoryWrapper"/>.
/// </summary>
sealed class MessageFactoryWrapper64 : IStorageProvider
{
	private readonly P2ClientGateMTA64.CP2BLMessageFactory _factory = new P2ClientGateMTA64.CP2BLMessageFactoryClass();

	void IStorageProvider.StoreValue(string name, string config) => _factory.Init(name, config);

	/// <summary>
	/// Messages from this 64-bit factory are wrapped in BusinessMessageWrapper, the 64-bit
	/// counterpart of BlMessageWrapper.
	/// </summary>
	IDataStore IStorageProvider.CreateMessage(string type) => new BusinessMessageWrapper(_factory.CreateMessageByName(type));
}

namespace StockSharp.Plaza.Native.ClientGate
{
	/// <summary>
	/// Receives the replies of asynchronously sent business messages.
	/// </summary>
	internal sealed class MessageDispatcher : P2ClientGateMTA64.IP2AsyncSendEvent2, P2ClientGateMTA32.IP2AsyncSendEvent2
	{
		private readonly Action<IDataStore, uint, long> _reply;

		public MessageDispatcher(Action<IDataStore, uint, long> reply)
		{
			_reply = reply ?? throw new ArgumentNullException(nameof(reply));
		}

		void P2ClientGateMTA64.IP2AsyncSendEvent2.SendAsync2Reply(P2ClientGateMTA64.CP2BLMessage reply, uint errorCode, long userId)
		{
			// A null reply is passed on as null rather than wrapped, so the callback has to accept
			// a null IDataStore along with the error code.
			_reply(reply == null ? null : new BusinessMessageWrapper(reply), errorCode, userId);
		}

		void P2ClientGateMTA32.IP2AsyncSendEvent2.SendAsync2Reply(P2ClientGateMTA32.CP2BLMessage reply, uint errorCode, long userId)
		{
			_reply(reply == null ? null : new BlMessageWrapper(reply), errorCode, userId);
		}
	}
}
