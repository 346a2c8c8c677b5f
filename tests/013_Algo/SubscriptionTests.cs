namespace Tests.Algo
{
	using System;
	using System.ComponentModel;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Algo;
	using StockSharp.Algo.Candles;
	using StockSharp.Algo.Indicators;
	using StockSharp.Algo.Indicators.Misc;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;
	using StockSharp.Server.Core;

	using Xunit;

	// The subscription monitor, permissions editor, portfolio rows and volume painter of 016 rest on these calls.
	public class SubscriptionTests
	{
		[Fact]
		public void SubscriptionDataTypesAndChecks()
		{
			var md = new MarketDataMessage { DataType2 = DataType.TimeFrame(TimeSpan.FromMinutes(5)) };
			var subscription = new Subscription(md, new SecurityMessage { SecurityId = "SBER@TQBR".ToSecurityId() });

			Assert.True(subscription.DataType.IsCandles);
			Assert.Equal("5m", subscription.DataType.ToReadableString());
			Assert.False(md.SecurityId.IsDefault());
			Assert.Equal(DataType.Securities, new Subscription(new SecurityLookupMessage(), null).DataType);
			Assert.Equal(DataType.PositionChanges, new Subscription(new PortfolioMessage(), null).DataType);
			Assert.True(new MarketDataMessage().SecurityId.IsDefault());
			Assert.False(DataType.Ticks.IsCandles);
		}

		[Fact]
		public void PermissionsNotifyAndToggle()
		{
			var user = new PermissionCredentials();
			var changed = new[] { 0 };
			((INotifyPropertyChanged)user).PropertyChanged += (s, e) => changed[0]++;

			user.Email = "a@b";
			user.Permissions.SafeAdd(UserPermissions.Load);
			user.Permissions.SafeAdd(UserPermissions.Load);

			Assert.Equal(1, changed[0]);
			Assert.Single(user.Permissions);
			Assert.True(user.Permissions.Remove(UserPermissions.Load));
			Assert.Equal(nameof(PermissionCredentials.Email), Extensions.LoginPropertyName);
			Assert.Equal(Enum.GetValues<UserPermissions>(), Enumerator.GetValues<UserPermissions>());
		}

		[Fact]
		public void PositionCopyToRaisesChangesAndMoneyIsRecognised()
		{
			var source = new Position { Security = new Security { Id = "MONEY@ALL" }, CurrentValue = 5, LocalTime = DateTimeOffset.Now };
			var target = new Position();
			var names = new System.Collections.Generic.List<string>();
			target.PropertyChanged += (s, e) => names.Add(e.PropertyName);

			source.CopyTo(target);

			Assert.Equal(5, target.CurrentValue);
			Assert.Equal(source.LocalTime, target.LocalTime);
			Assert.Contains(nameof(Position.CurrentValue), names);
			Assert.True(target.Security.Id.ToSecurityId().IsMoney());
			Assert.False("SBER@TQBR".ToSecurityId().IsMoney());
		}

		[Fact]
		public void VolumeValuesCarryCandleColour()
		{
			var up = new TimeFrameCandle { OpenPrice = 10, ClosePrice = 11, TotalVolume = 7 };
			var flat = new TimeFrameCandle { OpenPrice = 10, ClosePrice = 10 };
			var indicator = new VolumeIndicator();

			var value = indicator.Process(new CandleIndicatorValue(null, up));

			Assert.True(indicator.IsFormed);
			Assert.Same(up, value.GetValue<Candle>());
			Assert.Equal(7m, value.GetValue<decimal>());
			Assert.True(up.IsWhiteOrBlack());
			Assert.Null(flat.IsWhiteOrBlack());
			Assert.False(new TimeFrameCandle { OpenPrice = 2, ClosePrice = 1 }.IsWhiteOrBlack());
			Assert.Equal("%", UnitTypes.Percent.GetTypeSuffix());
		}
	}
}
