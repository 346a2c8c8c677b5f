using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Ecng.Collections;
using Ecng.Common;
using Ecng.ComponentModel;
using Ecng.Interop;
using Ecng.Serialization;
using Ecng.Trading.BusinessEntities;

/// <summary>
/// Реализует сохранение исторических данных на диск.
/// </summary>
abstract class CandleStorage<T, TId>
{
	/// <summary>
	/// Получить имя файла с данными.
	/// </summary>
	/// <returns>Имя файла.</returns>
	public abstract string GetStorageFileName();

	/// <summary>
	/// Получить длину кодируемого сообщения (количество пакетов).
	/// </summary>
	protected abstract int GetRecordSize();

	/// <summary>
	/// Получить ключ, под которым в метаданных хранится версия.
	/// </summary>
	public abstract string GetVersionKey();

	/// <summary>
	/// Записать данные на диск.
	/// </summary>
	/// <param name="data">Результирующий список битов для записи.</param>
	/// <param name="candles">Данные.</param>
	/// <param name="day">Торговый день.</param>
	/// <param name="info">Текущая информация в фале метаданных.</param>
	protected abstract void WriteItems(List<bool> data, IEnumerable<T> candles, DateTime day, IDictionary<string, object> info);

	/// <summary>
	/// Считать данные с диска.
	/// </summary>
	/// <param name="data">Источник данных для декодирования (считан из файла).</param>
	/// <param name="candles">Результат декодировния для предоставления пользователю.</param>
	/// <param name="day">Торговый день.</param>
	/// <param name="msgcount">Количество закодированных данных.</param>
	/// <param name="version">Версия данных.</param>
	/// <param name="info">Текущая информация в фале метаданных.</param>
	protected abstract void ReadItems(BitArrayReader data, IList<T> candles, DateTime day, int msgcount, Version version, IDictionary<string, object> info);

	private readonly Func<T, DateTime> _getTime;
	private readonly Func<T, Security> _getSecurity;
	private readonly Func<T, TId> _getId;
	private string _basePath;
	private Security _security;
	private string _path;
	private Version _version;

	/// <summary>
	/// Инициализовать класс <see cref="CandleStorage{T,TId}"/>.
	/// </summary>
	/// <param name="security">Инструмент.</param>
	/// <param name="path">Корневая директория для хранения граф.</param>
	/// <param name="getTime">Функция для получения времени очередного элемента данных.</param>
	/// <param name="getSecurity">Функция для получения инструмента очередного элемента данных.</param>
	/// <param name="getId">Функция для получения идентификатора.</param>
	protected CandleStorage(Security security, string path, Func<T, DateTime> getTime, Func<T, Security> getSecurity, Func<T, TId> getId)
	{
		if (security == null)
			throw new ArgumentNullException("security");

		// The Id names the security directory, and MinStepSize is the divisor for delta-encoded
		// prices, so neither may be empty or zero.
		if (security.Id.IsEmpty())
			throw new ArgumentException("В инструменте отсутствует торговый код.", "security");

		if (security.MinStepSize == 0)
			throw new ArgumentException("В инструменте '{0}' отсутствует минимальный шаг цены.".Put(security.Id), "security");

		if (path.IsEmpty())
			throw new ArgumentNullException("path");

		if (getTime == null)
			throw new ArgumentNullException("getTime");

		if (getSecurity == null)
			throw new ArgumentNullException("getSecurity");

		if (getId == null)
			throw new ArgumentNullException("getId");

		_security = security;
		_basePath = path;
		_path = System.IO.Path.Combine(GetBaseDirectory(), GetSecurity().Id);
		_version = new Version(1, 0);

		_getTime = getTime;
		_getSecurity = getSecurity;
		_getId = getId;
	}

	/// <summary>
	/// Корневая директория для хранения.
	/// </summary>
	public string GetBaseDirectory()
	{
		return _basePath;
	}

	/// <summary>
	/// Инструмент.
	/// </summary>
	public Security GetSecurity()
	{
		return _security;
	}

	/// <summary>
	/// Директория для хранения данных инструмента.
	/// </summary>
	public string GetSecurityDirectory()
	{
		return _path;
	}

	/// <summary>
	/// Текущая версия формата хранения данных.
	/// </summary>
	protected Version GetFormatVersion()
	{
		return _version;
	}

	private string GetCountKey()
	{
		// The meta key for the record count is the data file name without extension plus "Count",
		// e.g. "Candles.bin" gives "CandlesCount".
		return System.IO.Path.GetFileNameWithoutExtension(GetStorageFileName()) + "Count";
	}

	/// <summary>
	/// Записать массив данных на диск.
	/// </summary>
	/// <param name="candles">Данные.</param>
	public void Save(IEnumerable<T> candles)
	{
		if (candles == null)
			throw new ArgumentNullException("candles");

		if (candles.IsEmpty())
			return;

		// Each calendar day is appended separately to its own directory; GetDay also rejects
		// candles of another security.
		foreach (var group in candles.GroupBy(GetDay))
			Save(group.Key, group, false);
	}

	/// <summary>
	/// Записать данные за указанный день.
	/// </summary>
	/// <param name="day">Торговый день.</param>
	/// <param name="candles">Данные.</param>
	/// <param name="isRewrite">Если true, данные на диске полностью перезапиываются. Иначе, новые данные дописываются в уже существующий файл.</param>
	private void Save(DateTime day, IEnumerable<T> candles, bool isRewrite)
	{
		if (candles == null)
			throw new ArgumentNullException("candles");

		// Rewriting with no candles removes the whole day directory, data and metadata alike.
		if (isRewrite && candles.IsEmpty())
		{
			var dir = GetDayDirectory(day);
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
			return;
		}

		var info = isRewrite ? new Dictionary<string, object>() : GetInfo(day);

		// Capacity guess only: two bits per packet of a record.
		List<bool> wireData = new List<bool>(GetRecordSize() * candles.Count() * 2);
		WriteItems(wireData, candles, day, info);

		var fileName = GetDataFile(day);
		IOHelper.CreateDirIfNotExists(fileName);
		// Appended bits are written whole; data from a second append starts after the padding of
		// the first, and readers use AlignToByte to skip it.
		using (var stream = new FileStream(fileName, isRewrite ? FileMode.Create : FileMode.Append))
		{
			BinaryHelper.WriteRaw(stream, new BitArray(wireData.ToArray()));
		}

		{
			var countKey = GetCountKey();
			if (isRewrite)
				info[countKey] = candles.Count();
			else info[countKey] = (int)(info.TryGetValue(countKey) ?? 0) + candles.Count();

			info[GetVersionKey()] = GetFormatVersion().ToString();

			SaveInfo(day, info);
		}
	}

	/// <summary>
	/// Получить торговый день элемента данных, проверив его инструмент.
	/// </summary>
	/// <param name="candle">Элемент данных.</param>
	/// <returns>Торговый день.</returns>
	private DateTime GetDay(T candle)
	{
		var security = _getSecurity(candle);

		if (security == null)
			throw new ArgumentException("Элемент данных {0} не содержит инструмента.".Put(typeof(T).Name));

		if (security != GetSecurity())
			throw new ArgumentException("Элемент данных {0} относится к инструменту '{1}', а ожидался '{2}'.".Put(typeof(T).Name, security.Id, GetSecurity().Id));

		var time = _getTime(candle);
		return new DateTime(time.Year, time.Month, time.Day);
	}

	/// <summary>
	/// Записать разницу значений в виде количества шагов.
	/// </summary>
	/// <param name="bits">Результирующий список битов.</param>
	/// <param name="currentValue">Текущее значение.</param>
	/// <param name="previousValue">Предыдущее значение.</param>
	/// <param name="step">Шаг.</param>
	protected void WriteDelta(List<bool> bits, double currentValue, double previousValue, double step)
	{
		// Stored as sign, length flags and magnitude in steps: a move of -0.3 with step 0.1 is -3,
		// giving bits 0, 0 and 3 in 8 bits, 10 bits in all. Over 255 steps uses 16 bits, over
		// 65535 uses 32.
		int temp = (int)MathHelper.Round((currentValue - previousValue) / step);
		// Zero is written with the sign bit clear, so it reads back as negative zero, which is
		// still zero.
		bits.Add(temp > 0);
		temp = MathHelper.Abs(temp);
		if (temp > 255)
		{
			bits.Add(true);
			if (temp > 65535)
			{
				bits.Add(true);
				bits.AddRange(CollectionHelper.ToBits(temp, 32));
			}
			else
			{
				bits.Add(false);
				bits.AddRange(CollectionHelper.ToBits(temp, 16));
			}
		}
		else
		{
			bits.Add(false);
			bits.AddRange(CollectionHelper.ToBits(temp, 8));
		}
	}

	/// <summary>
	/// Считать разницу значений, записанную в виде количества шагов.
	/// </summary>
	/// <param name="reader">Источник.</param>
	/// <param name="previousValue">Предыдущее значение.</param>
	/// <param name="step">Шаг.</param>
	/// <returns>Текущее значение.</returns>
	protected decimal ReadDelta(BitArrayReader reader, decimal previousValue, decimal step)
	{
		var positive = reader.Read();
		// Reads the flags in the order WriteDelta wrote them: first flag false means 8 bits,
		// otherwise the second flag picks 32 or 16.
		var temp = reader.Read() ? reader.Read(reader.Read() ? 32 : 16) : reader.Read(8);
		if (!positive)
			temp *= -1;
		return previousValue + temp * step;
	}

	/// <summary>
	/// Byte alignment
	/// </summary>
	/// <param name="reader"></param>
	protected void AlignToByte(BitArrayReader reader)
	{
		if (reader.Offset % 8 != 0)
		{
			// Skips to the next byte boundary, e.g. offset 13 moves by 3 to 16.
			var mod = reader.Offset / 8 * 8 + 8 - reader.Offset;
			reader.Offset += mod;
		}
	}

	#region Helper methods

	/// <summary>
	/// Получить данные за указанный день.
	/// </summary>
	/// <param name="day">Торговый день.</param>
	/// <returns>Результат анализа данных.</returns>
	private List<T> Read(DateTime day)
	{

		var candles = new List<T>();

		var dataFile = GetDataFile(day);
		if (File.Exists(dataFile))
		{
			var reader = new BitArrayReader(File.ReadAllBytes(dataFile));
			var info = GetInfo(day);
			
			// A missing count means nothing is decoded, even when the data file exists.
			var msgcount = (int)(info.TryGetValue(GetCountKey()) ?? 0);

			if (msgcount > 0)
			{
				// With no version key, the "TotalPriceCount" entry is tried as the version; with
				// neither, the current format version is used.
				var verObj = info.TryGetValue(GetVersionKey()) ?? info.TryGetValue("TotalPriceCount");
				var ver = verObj != null ? verObj.To<Version>() : GetFormatVersion();

				ReadItems(reader, candles, day, msgcount, ver, info);
			}
		}

		return candles;
	}

	/// <summary>
	/// Удалить указанные данные с диска.
	/// </summary>
	/// <param name="candles">Данные.</param>
	public void Delete(IEnumerable<T> candles)
	{
		if (candles == null)
			throw new ArgumentNullException("candles");

		// Groups by calendar day like Save, so each day file is handled on its own.
		foreach (var group in candles.GroupBy(c => _getTime(c).Date))
		{
			var day = group.Key;
			var info = GetInfo(day);

			if (info.IsEmpty())
				continue;

			var count = (int)(info.TryGetValue(GetCountKey()) ?? 0);

			// A day with no stored count is cleared without decoding; otherwise the day
			// is read, matched by id and rewritten. Candles sharing an id make ToDictionary throw.
			if (count != 0)
			{
				var items = Read(day).ToDictionary(_getId, c => c);

				foreach (var candle in group)
					items.Remove(_getId(candle));

				Save(day, items.Values, true);
			}
			else
				Save(day, new T[0], true);
		}
	}

	/// <summary>
	/// Получить данные для указанного временного диапазона.
	/// </summary>
	/// <param name="from">Время начала.</param>
	/// <param name="to">Время окончания.</param>
	/// <returns>Результат анализа данных.</returns>
	public IEnumerable<T> Load(DateTime from, DateTime to)
	{
		if (from > to)
			throw new ArgumentOutOfRangeException("from", to, "Время окончания не может быть меньше времени начала.");

		var candles = new List<T>();

		// Walks every day from the start date up to the end time; only candles inside [from, to]
		// are kept.
		for (var day = from.Date; day <= to; day = day.AddDays(1))
		{
			candles.AddRange(Read(day).Select(c => new { Candle = c, Time = _getTime(c) }).Where(t => t.Time >= from && t.Time <= to).Select(t => t.Candle));
		}

		return candles;
	}

	/// <summary>
	/// Удалить данные в указанный временной диапазон.
	/// </summary>
	/// <param name="from">Время начала.</param>
	/// <param name="to">Время окончания.</param>
	public void DeleteRange(DateTime from, DateTime to)
	{
		if (from > to)
			throw new ArgumentOutOfRangeException("from", to, "Время окончания не может быть меньше времени начала.");

		var range = new Range<DateTime>(from, to);

		for (var day = from.Date; day <= to; day = day.AddDays(1))
		{
			// Whole days inside the range are cleared outright; partial days are read, filtered
			// and rewritten.
			if (from <= day && to >= day + TimeSpan.FromDays(1))
			{
				Save(day, new T[0], true);
			}
			else
			{
				var bars = Read(day);
				bars.RemoveWhere(c => range.Contains(_getTime(c)));
				Save(day, bars, true);
			}
		}
	}

	/// <summary>
	/// Загрузить метаданные за указанный день.
	/// </summary>
	/// <remarks>
	/// С помощью метаданных анализируется количество закодированных данных. В зависимости от результата, будет дописывать в файл (для новых данных) или же полностью будет перезаписан.
	/// </remarks>
	/// <param name="day">Торговый день.</param>
	/// <returns>Мета</returns>
	private Dictionary<string, object> GetInfo(DateTime day)
	{
		var fileName = GetMetaFileName(day, "MetaInfo");
		return File.Exists(fileName) ? new XmlSerializer<Dictionary<string, object>>().Deserialize(fileName) : new Dictionary<string, object>();
	}

	private void SaveInfo(DateTime day, Dictionary<string, object> info)
	{
		var fileName = GetMetaFileName(day, "MetaInfo");
		new XmlSerializer<Dictionary<string, object>>().Serialize(info, fileName);
	}

	private string GetMetaFileName(DateTime day, string name)
	{
		return System.IO.Path.Combine(GetDayDirectory(day), name);
	}

	private string GetDataFile(DateTime day)
	{
		return GetMetaFileName(day, GetStorageFileName());
	}

	/// <summary>
	/// Формирование имени директории, согласно времени.
	/// </summary>
	/// <param name="day">Дата для формирования.</param>
	/// <returns>Имя директории, в формате "dd-MM-yy".</returns>
	private string GetDayDirectory(DateTime day)
	{
		// Day folders are named "dd-MM-yy", e.g. 5 March 2010 gives "05-03-10".
		return System.IO.Path.Combine(GetSecurityDirectory(), day.ToString("dd-MM-yy"));
	}
	#endregion
}
