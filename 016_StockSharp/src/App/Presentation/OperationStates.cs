namespace App.Presentation
{
	/// <summary>
	/// States of a long operation.
	/// </summary>
	enum OperationStates
	{
		/// <summary>Not started.</summary>
		None,

		/// <summary>Running.</summary>
		Started,

		/// <summary>Finished.</summary>
		Finished,

		/// <summary>Failed.</summary>
		Failed,
	}
}
