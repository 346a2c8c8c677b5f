/*
 * Spins until the condition holds, and fails the test with "timed out" after the given seconds
 * (default 20).
 */
namespace Tests
{
	using System;
	using System.Threading;

	using Xunit;

	internal static class Waiting
	{
		public static void Until(Func<bool> condition, int seconds = 20)
		{
			Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(seconds)), "timed out");
		}
	}
}
