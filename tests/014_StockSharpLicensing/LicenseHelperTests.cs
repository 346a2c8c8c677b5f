/*
 * Tests ValidateLicense with the current directory switched to a temporary folder, so the license
 * lookup sees only files the test writes there. The constructor subscribes to the static
 * LicenseError event and collects its reports; Dispose unsubscribes, restores the directory and
 * deletes the folder. WriteUnsigned writes a license file for the OrderLog feature with a given
 * id.
 */
namespace Tests.Licensing
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using StockSharp.Licensing;
	using StockSharp.Localization;

	using Xunit;

	public class LicenseHelperTests : IDisposable
	{
		/// <summary>
		/// The original directory is kept so Dispose can restore it; the current directory is
		/// process-wide.
		/// </summary>
		private readonly string _oldDir = Directory.GetCurrentDirectory();
		private readonly string _dir = Directory.CreateTempSubdirectory("lic").FullName;
		private readonly List<(License license, string error)> _errors = new();

		public LicenseHelperTests()
		{
			Directory.SetCurrentDirectory(_dir);
			// A static event, so Dispose must remove this handler or later tests would report into
			// this list.
			LicenseHelper.LicenseError += OnError;
		}

		public void Dispose()
		{
			LicenseHelper.LicenseError -= OnError;
			Directory.SetCurrentDirectory(_oldDir);
			Directory.Delete(_dir, true);
		}

		private void OnError(License license, string error) => _errors.Add((license, error));

		private void WriteUnsigned(string name, long id)
		{
			// The license body grants OrderLog on LINUX; the tests expect the file to be readable
			// but refused as LicenseWrong.
			File.WriteAllText(Path.Combine(_dir, name), $@"<License><Body><Id>{id}</Id><IssuedTo>Someone</IssuedTo><IssuedBy>test</IssuedBy>
<IssuedDate>2026-01-01T00:00:00+00:00</IssuedDate><ExpirationDate>2099-01-01T00:00:00+00:00</ExpirationDate>
<Features><Platform Name=""LINUX""><Feature Name=""OrderLog"" Target=""User"" HardwareId="""" ExpirationDate=""2099-01-01T00:00:00+00:00"" ExpireAction=""PreventWork"" Account="""" /></Platform></Features>
</Body><Signature>{Convert.ToBase64String(new byte[128])}</Signature></License>");
		}

		[Fact]
		public void NoLicenseFileIsRefused()
		{
			var error = "OrderLog".ValidateLicense();

			Assert.Equal(LocalizedStrings.CannotGetLicense, error);
			Assert.False(string.IsNullOrEmpty(error));
			// With no license file, the error is reported once with a null license.
			Assert.Equal((null, LocalizedStrings.CannotGetLicense), Assert.Single(_errors));
		}

		[Fact]
		public void EmptyFeatureThrows()
		{
			// An empty feature name throws rather than returning an error.
			Assert.Throws<ArgumentNullException>(() => "".ValidateLicense());
		}

		[Fact]
		public void UnsignedLicenseIsRefusedAfterBadFileIsSkipped()
		{
			File.WriteAllText(Path.Combine(_dir, "a_bad.lic"), "not a licence");
			WriteUnsigned("b_unsigned.lic", 42);

			// Expected reports, in this order: the unreadable file with a null license and an XML
			// error, then license 42 refused as LicenseWrong.
			var error = "OrderLog".ValidateLicense("acc");

			Assert.Equal(LocalizedStrings.LicenseWrong, error);
			Assert.Equal(2, _errors.Count);
			Assert.Null(_errors[0].license);
			Assert.Contains("Xml", _errors[0].error);
			Assert.Equal(42, _errors[1].license.Id);
			Assert.Equal(LocalizedStrings.LicenseWrong, _errors[1].error);
		}

		[Fact]
		public void ExcludedCurrentDirectoryIsNotScanned()
		{
			WriteUnsigned("c.lic", 7);
			// ExcludeCurrentDirectory is static, so it is reset in finally; otherwise later tests
			// would skip the folder as well.
			LicenseHelper.ExcludeCurrentDirectory = true;

			try
			{
				Assert.Equal(LocalizedStrings.CannotGetLicense, "OrderLog".ValidateLicense());
			}
			finally
			{
				LicenseHelper.ExcludeCurrentDirectory = false;
			}
		}
	}
}
