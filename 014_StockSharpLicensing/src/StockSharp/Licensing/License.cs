namespace StockSharp.Licensing
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Xml;

	/// <summary>
	/// A licence file: a signed <c>Body</c> element and the <c>Signature</c> over its bytes.
	/// The file is only read here; <see cref="LicenseHelper"/> judges it.
	/// </summary>
	public class License
	{
		/// <summary>
		/// Read the licence file.
		/// </summary>
		/// <param name="fileName">The file.</param>
		public License(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException(nameof(fileName));

			var doc = new XmlDocument();
			doc.Load(fileName);

			var root = doc.DocumentElement ?? throw new FormatException(fileName);
			var body = root["Body"] ?? throw new FormatException(fileName);

			FileName = fileName;
			Body = doc;
			BodyData = Encoding.UTF8.GetBytes(body.OuterXml);
			SignatureData = Convert.FromBase64String(root["Signature"]?.InnerText ?? string.Empty);

			Id = long.Parse(Read(body, "Id"), CultureInfo.InvariantCulture);
			IssuedTo = Read(body, "IssuedTo");
			IssuedBy = Read(body, "IssuedBy");
			IssuedDate = DateTimeOffset.Parse(Read(body, "IssuedDate"), CultureInfo.InvariantCulture);
			ExpirationDate = DateTimeOffset.Parse(Read(body, "ExpirationDate"), CultureInfo.InvariantCulture);

			Features = (body["Features"]?.ChildNodes.OfType<XmlElement>() ?? Enumerable.Empty<XmlElement>())
				.Select(platform => new KeyValuePair<OSPlatform, IDictionary<string, LicenseFeature>>(
					OSPlatform.Create(platform.GetAttribute("Name")),
					platform.ChildNodes.OfType<XmlElement>().ToDictionary(f => f.GetAttribute("Name"), f => new LicenseFeature
					{
						Target = Enum.Parse<LicenseTargets>(f.GetAttribute("Target")),
						HardwareId = f.GetAttribute("HardwareId"),
						ExpirationDate = DateTimeOffset.Parse(f.GetAttribute("ExpirationDate"), CultureInfo.InvariantCulture),
						ExpireAction = Enum.Parse<LicenseExpireActions>(f.GetAttribute("ExpireAction")),
						Account = f.GetAttribute("Account"),
					})))
				.ToArray();
		}

		private static string Read(XmlElement body, string name)
		{
			return body[name]?.InnerText ?? throw new FormatException(name);
		}

		/// <summary>The licence id.</summary>
		public long Id { get; }

		/// <summary>The file the licence was read from.</summary>
		public string FileName { get; }

		/// <summary>The whole licence document.</summary>
		public XmlDocument Body { get; }

		/// <summary>The signed bytes.</summary>
		public byte[] BodyData { get; }

		/// <summary>The signature over <see cref="BodyData"/>.</summary>
		public byte[] SignatureData { get; }

		/// <summary>Who the licence is issued to.</summary>
		public string IssuedTo { get; }

		/// <summary>Who issued the licence.</summary>
		public string IssuedBy { get; }

		/// <summary>When the licence was issued.</summary>
		public DateTimeOffset IssuedDate { get; }

		/// <summary>When the licence expires.</summary>
		public DateTimeOffset ExpirationDate { get; }

		/// <summary>The features per platform.</summary>
		public IEnumerable<KeyValuePair<OSPlatform, IDictionary<string, LicenseFeature>>> Features { get; }
	}
}
