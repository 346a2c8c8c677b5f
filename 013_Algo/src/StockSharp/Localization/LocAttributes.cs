namespace StockSharp.Localization
{
	using System.ComponentModel;

	/// <summary>
	/// A category named by a resource key.
	/// </summary>
	public class CategoryLocAttribute : CategoryAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryLocAttribute"/>.
		/// </summary>
		public CategoryLocAttribute(string resourceId)
			: base(resourceId)
		{
		}
	}

	/// <summary>
	/// A display name named by a resource key.
	/// </summary>
	public class DisplayNameLocAttribute : DisplayNameAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DisplayNameLocAttribute"/>.
		/// </summary>
		public DisplayNameLocAttribute(string resourceId)
			: base(resourceId)
		{
		}
	}

	/// <summary>
	/// A description named by a resource key, with optional format arguments.
	/// </summary>
	public class DescriptionLocAttribute : DescriptionAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionLocAttribute"/>.
		/// </summary>
		public DescriptionLocAttribute(string resourceId)
			: base(resourceId)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionLocAttribute"/>.
		/// </summary>
		public DescriptionLocAttribute(string resourceId, string arg)
			: base(resourceId)
		{
		}
	}
}
