/*
 * Finds, loads, saves, deletes and checks license files. Licenses come either from an array
 * assigned to Licenses or from *.lic files in the current directory (unless excluded) and the
 * company folder. ValidateLicense takes that set and verifies each signature with the embedded
 * public key. It then picks the feature map for the current OS platform and checks the machine or
 * entry-assembly binding, the expiry date and the portfolio account. Save and Remove write or
 * delete files and raise LicensesChanged, while load and check failures raise LicenseError;
 * GetDirs and TryExec silently skip access-denied errors.
 */
namespace StockSharp.Licensing
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Interop;
	using Ecng.Security;
	using Ecng.Serialization;

	using StockSharp.Configuration;
	using StockSharp.Localization;
	using StockSharp.Logging;
	using StockSharp.Messages;

	/// <summary>
	/// Способ реагирования при истечении срока лицензии.
	/// </summary>
	public enum LicenseExpireActions
	{
		/// <summary>
		/// Запретить работу.
		/// </summary>
		PreventWork,

		/// <summary>
		/// Разрешить использование старой версии.
		/// </summary>
		PreventUpgrade
	}

	/// <summary>
	/// Типы лицензии.
	/// </summary>
	public enum LicenseTargets
	{
		/// <summary>
		/// На машину.
		/// </summary>
		Machine,

		/// <summary>
		/// На приложение.
		/// </summary>
		Application,

		/// <summary>
		/// На пользователя.
		/// </summary>
		User,
	}

	/// <summary>
	/// Вспомогательный класс для работы с лицензиями.
	/// </summary>
	public static class LicenseHelper
	{
		#region Events

		/// <summary>
		/// Событие, возникающее при изменении состояния лицензий.
		/// </summary>
		public static event Action LicensesChanged;

		/// <summary>
		/// Событие, возникающее при ошибке в лицензии.
		/// </summary>
		public static event Action<License, string> LicenseError;

		#endregion

		/// <summary>
		/// Не искать лицензии в текущей директории.
		/// </summary>
		public static bool ExcludeCurrentDirectory;

		/// <summary>
		/// Builds the search list: the current directory comes first unless ExcludeCurrentDirectory
		/// is set, then the company folder only if it exists. If checking that folder is denied,
		/// the folder is just left out.
		/// </summary>
		private static IEnumerable<string> GetDirs()
		{
			var dirs = new List<string>();

			if (!ExcludeCurrentDirectory)
				dirs.Add(Directory.GetCurrentDirectory());

			TryExec(() =>
			{
				if (Directory.Exists(Paths.CompanyPath))
					dirs.Add(Paths.CompanyPath);
			});

			return dirs;
		}

		/// <summary>
		/// When assigned, holds a fixed array that replaces scanning the disk.
		/// </summary>
		private static IEnumerable<License> _licenses;

		/// <summary>
		/// Лицензии на использования процессов.
		/// </summary>
		public static IEnumerable<License> Licenses
		{
			get
			{
				if (_licenses != null)
					return _licenses;

				// With no assigned array the sequence is lazy, so each enumeration rescans the
				// folders and reloads every file. A folder that denies access yields no files. A
				// file that fails to load raises LicenseError with a null license, is logged, and
				// is dropped from the result.
				return GetDirs()
					.SelectMany(d =>
					{
						try
						{
							return Directory.EnumerateFiles(d, "*.lic");
						}
						catch(UnauthorizedAccessException)
						{
							// ignore 
						}

						return Enumerable.Empty<string>();
					})
					.Select(file =>
					{
						try
						{
							return new License(file);
						}
						catch(Exception ex)
						{
							LicenseError?.Invoke(null, ex.ToString());
							LoggingHelper.LogError(ex, null);
							
							return null;
						}
					})
					.Where(license => license != null);
			}
			set
			{
				// ToArray takes a snapshot, so later changes to the caller's collection are not
				// seen here.
				_licenses = value.ToArray();
			}
		}

		/// <summary>
		/// Возможно ли продлить лицензию.
		/// </summary>
		/// <param name="license">Лицензия.</param>
		/// <returns><see langword="true"/>, если возможно.</returns>
		[Obsolete]
		public static bool CanRenew(this License license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));

			// True once no more than RenewOffset remains. For example, 1.5 days left is 1.5 <= 2,
			// so it returns true; an expired license is clamped to zero and also gives true.
			return GetEstimatedTime(license) <= RenewOffset;
		}

		/// <summary>
		/// Смещение по времени, начиная с которого возможно продлить лицензию.
		/// </summary>
		public static readonly TimeSpan RenewOffset = TimeSpan.FromDays(2);

		/// <summary>
		/// Вычислить оставшееся время действия лицензии.
		/// </summary>
		/// <param name="license">Лицензия.</param>
		/// <returns>Оставшееся время действия лицензии.</returns>
		[Obsolete]
		public static TimeSpan GetEstimatedTime(this License license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));

			// Compares against local time; a negative difference becomes zero, so the result is
			// never negative.
			var diff = license.ExpirationDate - DateTime.Now;

			if (diff < TimeSpan.Zero)
				diff = TimeSpan.Zero;

			return diff;
		}

		/// <summary>
		/// Сохранить лицензию в файл.
		/// </summary>
		/// <param name="license">Лицензия.</param>
		/// <returns>Путь к файлу на диске.</returns>
		public static string Save(this License license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));

			// The file is named after the license Id, so saving another license with the same Id
			// overwrites the earlier file.
			Directory.CreateDirectory(Paths.CompanyPath);

			var path = Path.Combine(Paths.CompanyPath, "{0}.lic".Put(license.Id));
			license.Body.Save(path);

			LicensesChanged?.Invoke();

			return path;
		}

		/// <summary>
		/// Удалить лицензию.
		/// </summary>
		/// <param name="license">Лицензия.</param>
		public static void Remove(this License license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));

			// A license loaded from disk keeps its own path. Otherwise the name is rebuilt from Id
			// and searched in GetDirs order, and the first folder holding it wins.
			var file = license.FileName;
			var fileExist = false;

			if (file.IsEmpty())
			{
				file = "{0}.lic".Put(license.Id);

				foreach (var dir in GetDirs())
				{
					var finalDir = dir;

					TryExec(() =>
					{
						if (File.Exists(Path.Combine(finalDir, file)))
							fileExist = true;
					});

					if (fileExist)
					{
						file = Path.Combine(finalDir, file);
						break;
					}
				}
			}

			// If no folder held the file, file is still the bare name, so the delete works on a
			// path relative to the current directory.
			File.Delete(file);

			LicensesChanged?.Invoke();
		}

		/// <summary>
		/// Only UnauthorizedAccessException is swallowed; any other exception still reaches the
		/// caller.
		/// </summary>
		private static void TryExec(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			try
			{
				action();
			}
			catch (UnauthorizedAccessException)
			{
				// ignore
			}
		}

		/// <summary>
		/// Является ли лицензия пробной.
		/// </summary>
		/// <param name="license">Лицензия.</param>
		/// <returns><see langword="true"/>, если пробная.</returns>
		public static bool IsTrial(this License license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));

			// Trial status rests only on the IssuedTo text, compared ignoring case.
			return license.IssuedTo.CompareIgnoreCase("Demo user");
		}

		/// <summary>
		/// Специальный разделитель.
		/// </summary>
		public const string SpecialSplitter = "!!!";

		/// <summary>
		/// Signature verifier built from the embedded key; a license whose body fails to verify
		/// against it is rejected.
		/// </summary>
		private static readonly CryptoAlgorithm _publicKey = CryptoAlgorithm.CreateAssymetricVerifier(
			Convert.FromBase64String(
@"PHJzYUtleVZhbHVlPjxNb2R1bHVzPm9CdURKK25zQ3BDeXdZVFZYRUJicGpTS2w2SHV5MUp3SkJ1Ymc1alE2WlJlQkhwczRwcDJEVkhTQXB0WkMycHh5dFZmYjlPODhTVWNZSXQ2SFRTVkVIa0tRdWV5bHY3ZnZnN2hlb0JFK09aczRuQW5GWkwwNk5SV0lpZnYyT3ZRV090UjVzY1diTVgxdm1YSHpKZVlObk1nRmRleFlKM1VLemlRbHRvS3RpQTBrYz08L01vZHVsdXM+PEV4cG9uZW50PkFRQUI8L0V4cG9uZW50PjwvcnNhS2V5VmFsdWU+"));

		/// <summary>
		/// Hash algorithm that ContainsAccount applies to portfolio names to compare with hashed
		/// account entries.
		/// </summary>
		private static readonly CryptoAlgorithm _privateKey = CryptoAlgorithm.Create(AlgorithmTypes.Hash);

		/// <summary>
		/// Проверить, действительна ли лицензия.
		/// </summary>
		/// <param name="featureName">Название лицензируемой возможности.</param>
		/// <param name="portfolioName">Имя портфеля.</param>
		/// <param name="component">Компонент, для которого необходимо проверить лицензию.</param>
		/// <returns>Сообщение об ошибке. Если возвращает null, то лицензия действительна.</returns>
		public static string ValidateLicense(this string featureName, string portfolioName = null, Type component = null)
		{
			if (featureName.IsEmpty())
				throw new ArgumentNullException(nameof(featureName));

			// A true result here accepts the feature without reading any license.
			if (ManualLicense(featureName))
				return null;

			// Materialized once so the folder scan happens only once per call.
			var licenses = Licenses.ToArray();

			// No licenses at all gives one fixed message instead of a list.
			if (licenses.IsEmpty())
			{
				LicenseError?.Invoke(null, LocalizedStrings.CannotGetLicense);
				return LocalizedStrings.CannotGetLicense;
			}

			var errors = new List<string>();

			// Records the message for the return value and raises LicenseError with the license it
			// concerns.
			void AddError(string str, License license)
			{
				errors.Add(str);
				LicenseError?.Invoke(license, str);
			}

			foreach (var license in licenses)
			{
				if (!_publicKey.VerifySignature(license.BodyData, license.SignatureData))
				{
					AddError(LocalizedStrings.LicenseWrong.Put(license.Id), license);
					continue;
				}

				// Takes the first feature map whose key matches the running OS platform. A missing
				// map or a missing feature name is an error for this license.
				var feature = license.Features.FirstOrDefault(f => f.Key.IsOSPlatform()).Value;
				
				if (feature == null || !feature.TryGetValue(featureName, out var item))
				{
					AddError(LocalizedStrings.LicenseNotSupport.Put(license.Id, featureName), license);
					continue;
				}

				switch (item.Target)
				{
					case LicenseTargets.Machine:
					{
						var id = HardwareInfo.Instance.Id;

						if (!item.HardwareId.CompareIgnoreCase(id))
							AddError(LocalizedStrings.LicenseWrongHID.Put(license.Id, item.HardwareId, id), license);

						break;
					}

					case LicenseTargets.Application:
					{
						// HardwareId must equal the SHA-256 of the entry assembly file. Otherwise
						// it passes only when component has the Free category and the hash text
						// contains the entry assembly name.
						var assembly = Assembly.GetEntryAssembly();
						var hash = File.ReadAllBytes(assembly.Location).Sha256();

						if (!item.HardwareId.CompareIgnoreCase(hash) && !(component?.GetAttribute<MessageAdapterCategoryAttribute>()?.Categories.Contains(MessageAdapterCategories.Free) == true && hash.ContainsIgnoreCase(assembly.GetName().Name)))
							AddError(LocalizedStrings.LicenseWrongHID.Put(license.Id, item.HardwareId, hash), license);

						break;
					}

					// A user target needs no machine or assembly check.
					case LicenseTargets.User:
					{
						break;
					}

					default:
					{
						AddError($"Лицензия {license.Id} некорректна. Неизвестный тип лицензии {item.Target}.", license);
						break;
					}
				}

				// These checks run only while errors is empty, and that count includes errors from
				// earlier licenses in the loop.
				if (errors.Count == 0)
				{
					var date = item.ExpirationDate;

					// если лицензия закончилась
					if (date <= DateTimeOffset.Now)
					{
						var error = true;

						// With PreventUpgrade, a component assembly stamped before the expiry date
						// still passes, while one stamped on or after it fails. Without a
						// component it always fails.
						if (item.ExpireAction == LicenseExpireActions.PreventUpgrade)
						{
							error = component == null || component.Assembly.GetTimestamp() >= date;
						}

						if (error)
							AddError(LocalizedStrings.LicenseExpired.Put($"Лицензия {license.Id} на {featureName}.", date, Paths.GetWebSiteUrl()), license);
					}
					else
					{
						// A valid license with no portfolio name succeeds at once. Otherwise the
						// issuer is checked, then the Account list.
						if (portfolioName.IsEmpty())
							return null;

						if (license.IssuedBy.CompareIgnoreCase("quik"))
							return null;

						var account = item.Account;

						// Account entries may be split by commas or by semicolons. If the
						// portfolio is in neither list, the loop moves on to the next license.
						if (!account.IsEmpty() && (ContainsAccount(account, portfolioName, ",") || ContainsAccount(account, portfolioName, ";")))
							return null;
					}
				}
			}

			// Returns the collected messages joined by newlines. This is an empty string when no
			// license failed a check yet none matched the portfolio.
			return errors.Join(Environment.NewLine);
		}

		private static bool ContainsAccount(string accounts, string portfolioName, string separator)
		{
			if (portfolioName.IsEmpty())
				throw new ArgumentNullException(nameof(portfolioName));

			// Each entry matches either as the plain name ignoring case, or as Base64 of the hash
			// of the lower-cased portfolio name.
			foreach (var account in accounts.SplitBySep(separator, true))
			{
				if (account.CompareIgnoreCase(portfolioName))
					return true;

				if (account == _privateKey.Encrypt(portfolioName.ToLowerInvariant().To<byte[]>()).Base64())
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false, so every feature goes through the license checks.
		/// </summary>
		private static bool ManualLicense(string license)
		{
			return false;
		}
	}
}
