namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Categories of message adapters.
	/// </summary>
	public enum MessageAdapterCategories
	{
		/// <summary>
		/// Free of charge.
		/// </summary>
		Free,
	}

	/// <summary>
	/// The categories an adapter belongs to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MessageAdapterCategoryAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MessageAdapterCategoryAttribute"/>.
		/// </summary>
		public MessageAdapterCategoryAttribute(params MessageAdapterCategories[] categories)
		{
			if (categories == null)
				throw new ArgumentNullException(nameof(categories));

			Categories = categories;
		}

		/// <summary>
		/// The categories.
		/// </summary>
		public IEnumerable<MessageAdapterCategories> Categories { get; }
	}
}
