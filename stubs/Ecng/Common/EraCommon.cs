// Stand-in for the maker's Ecng.Common library: the pair with settable members.
namespace Ecng.Common
{
	/// <summary>
	/// Two values with settable members.
	/// </summary>
	public class RefPair<TFirst, TSecond>
	{
		public RefPair()
		{
		}

		public RefPair(TFirst first, TSecond second)
		{
			First = first;
			Second = second;
		}

		public TFirst First { get; set; }

		public TSecond Second { get; set; }
	}
}
