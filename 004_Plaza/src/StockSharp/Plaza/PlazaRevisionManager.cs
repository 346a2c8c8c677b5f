namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Plaza.Metadata;

	/// <summary>
	/// Keeps the life number of each stream and the revision of each table, in a file when
	/// <see cref="RevisionPath"/> is set, so that replication resumes where it stopped.
	/// </summary>
	public class PlazaRevisionManager : Disposable
	{
		private readonly Action<Exception> _error;
		private string _revisionPath;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaRevisionManager"/>.
		/// </summary>
		/// <param name="error">Receives the file errors.</param>
		public PlazaRevisionManager(Action<Exception> error)
		{
			_error = error ?? throw new ArgumentNullException(nameof(error));
		}

		/// <summary>
		/// The stored values: life numbers by stream name, revisions by table id.
		/// </summary>
		public SynchronizedDictionary<string, long> Tables { get; } = new SynchronizedDictionary<string, long>();

		/// <summary>
		/// The revision file; <see langword="null"/> keeps the values in memory only. Setting it loads
		/// the stored values.
		/// </summary>
		public string RevisionPath
		{
			get { return _revisionPath; }
			set
			{
				_revisionPath = value;

				if (value.IsEmpty() || !File.Exists(value))
					return;

				Do(() =>
				{
					foreach (var line in File.ReadAllLines(value))
					{
						var i = line.LastIndexOf('=');

						if (i > 0)
							Tables[line.Substring(0, i)] = long.Parse(line.Substring(i + 1), CultureInfo.InvariantCulture);
					}
				});
			}
		}

		/// <summary>
		/// Pushes the stored values into the streams about to open.
		/// </summary>
		public void Connect(IDictionary<PlazaStream, PlazaTable[]> streams)
		{
			foreach (var pair in streams)
			{
				var lifeNum = Tables.TryGetValue2(pair.Key.Name);

				if (lifeNum != null)
					pair.Key.SetRevision((int)lifeNum.Value);

				foreach (var table in pair.Value)
				{
					var revision = Tables.TryGetValue2(table.Id);

					if (revision != null)
						table.SetRevision(revision.Value);
				}
			}
		}

		/// <summary>
		/// Records the stream's current values; the file is written when they changed.
		/// </summary>
		public void Connected(PlazaStream stream)
		{
			var changed = Set(stream.Name, stream.GetRevision());

			foreach (var table in stream.Tables.Values)
				changed |= Set(table.Id, table.Revision);

			if (changed)
				Flush();
		}

		/// <summary>
		/// Forgets the values of one stream.
		/// </summary>
		public void Reset(PlazaStream stream)
		{
			Tables.Remove(stream.Name);

			foreach (var table in stream.Tables.Values)
				Tables.Remove(table.Id);

			Flush();
		}

		/// <summary>
		/// Forgets all values held in memory; the file stays for the next load.
		/// </summary>
		public void Reset()
		{
			Tables.Clear();
		}

		private bool Set(string key, long value)
		{
			lock (Tables.SyncRoot)
			{
				if (Tables.TryGetValue2(key) == value)
					return false;

				Tables[key] = value;
				return true;
			}
		}

		private void Flush()
		{
			var path = RevisionPath;

			if (path.IsEmpty())
				return;

			Do(() => File.WriteAllLines(path, Tables.SyncGet(d => d.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)).ToArray())));
		}

		private void Do(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				_error(ex);
			}
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			Flush();
			base.DisposeManaged();
		}
	}
}
