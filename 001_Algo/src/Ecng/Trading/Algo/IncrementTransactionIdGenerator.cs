/*
 * Issues transaction ids from an IdGenerator whose current value starts at the milliseconds
 * elapsed since local midnight, for example 34,200,000 at 09:30:00. The setter lets callers move
 * that starting point.
 */
namespace Ecng.Trading.Algo
{
	using System;

	using Ecng.Common;

	public class IncrementTransactionIdGenerator : TransactionIdGenerator
	{
		private readonly IdGenerator _transactionIdGen = new IdGenerator();

		public IncrementTransactionIdGenerator()
		{
			CurrentTransactionId = (long)(DateTime.Now - DateTime.Today).TotalMilliseconds;
		}

		public long CurrentTransactionId
		{
			get { return _transactionIdGen.Current; }
			set { _transactionIdGen.Current = value; }
		}

		public override long GetNextId()
		{
			return _transactionIdGen.Next;
		}
	}
}
