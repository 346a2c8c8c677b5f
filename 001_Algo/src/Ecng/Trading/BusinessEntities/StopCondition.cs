namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// The condition of a stop order; its parameters are kept by name.
	/// </summary>
	[Serializable]
	[DataContract]
	public class StopCondition
	{
		public StopCondition()
		{
			Parameters = new Dictionary<string, object>();
		}

		[DataMember]
		public IDictionary<string, object> Parameters { get; private set; }

		/// <summary>A copy with its own parameters.</summary>
		public virtual StopCondition Clone()
		{
			var clone = (StopCondition)MemberwiseClone();
			clone.Parameters = new Dictionary<string, object>(Parameters);
			return clone;
		}

		/// <summary>
		/// The orders to submit when the book triggers the condition; null while it does not.
		/// A condition with no trigger of its own never fires on the emulator.
		/// </summary>
		public virtual IEnumerable<Order> TryActivate(MarketDepth depth)
		{
			return null;
		}
	}
}
