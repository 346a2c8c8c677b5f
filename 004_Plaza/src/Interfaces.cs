/*
 * Contracts for a transaction connector that reports whether it is connected and builds stream
 * sessions and transaction feeds from connection settings. A feed accepts submitted transactions
 * and passes updates to subscribed callbacks, each receiving two Transaction values.
 */
using System;
using System.Runtime.InteropServices;

using StockSharp.Plaza;

internal interface ITransactionFeed : IDisposable
{
	void SubscribeUpdates(Action<Transaction, Transaction> callback);

	void UnsubscribeUpdates(Action<Transaction, Transaction> callback);

	void Submit(Transaction msg);
}

internal interface ITransactionConnector : IDisposable
{
	bool IsConnected();

	IStreamSession CreateSession(IConnectionSettings context);

	ITransactionFeed CreateTransactionFeed(IConnectionSettings context, TransactionManager transactionManager);
}

internal interface IRefreshable
{
	void Refresh();
}

internal interface IValueLookup
{
	object GetValue(uint iid);
}

/// <summary>
/// Size fixes the struct at 40 bytes, and the fields step by four with offset 28 left unused before
/// Flags.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 40)]
internal struct NativeRecord
{
	[FieldOffset(0)]
	public IntPtr Handle;

	[FieldOffset(4)]
	public uint Size;

	[FieldOffset(8)]
	public IntPtr Reserved;

	[FieldOffset(12)]
	public IntPtr Context;

	[FieldOffset(16)]
	public IntPtr Buffer;

	[FieldOffset(20)]
	public uint Offset;

	[FieldOffset(24)]
	public uint Length;

	[FieldOffset(32)]
	public uint Flags;

	[FieldOffset(36)]
	public IntPtr Cookie;
}
