/*
 * Builds a read-only preview of an import. Init parses each file from the import settings with a
 * CSV parser under invariant culture and collects sample rows. It then creates one grid column per
 * selected or required field and binds the grid to those rows. Security rows are wrapped in a
 * preview item that joins the security message with any mapping messages sharing its identifier.
 * Columns bind either to the message or to that mapping dictionary. Parse errors are written to
 * the log view and the next file is still read.
 */
namespace StockSharp.Xaml;

using Ecng.Xaml.Converters;

using StockSharp.Algo.Import;
using StockSharp.Messages;

/// <summary>
/// Окно для просмотра записей, добавленных из файла <see cref="ImportSettings"/>.
/// </summary>
public partial class ImportPreviewWindow
{
/// <summary>
/// Инициализировать <see cref="ImportPreviewWindow"/>.
/// </summary>
public ImportPreviewWindow()
{
this.InitializeComponent();
}

/// <summary>
/// Инициализировать окно.
/// </summary>
/// <param name="settings"><see cref="ImportSettings"/></param>
public void Init(ImportSettings settings)
{
if (settings is null)
throw new ArgumentNullException(nameof(settings));

var items = new List<object>();
Converter.DoInCulture(CultureInfo.InvariantCulture, () =>
{
using var logManager = new LogManager
{
ClearPendingOnDispose = false,
};
logManager.Sources.RemoveWhere(l => l is UnhandledExceptionSource);
logManager.Listeners.Add(new GuiLogListener(LogView));

var parser = new CsvParser(settings.DataType, settings.SelectedFields);
settings.FillParser(parser);
parser.Parent = logManager.Application;

foreach (var fileName in settings.GetFiles())
{
try
{
var secIds = new Dictionary<SecurityId, PreviewItem>();
foreach (var item in parser.Parse(fileName, null))
{
// Mappings are grouped by StockSharp id under their storage name, so a security parsed before or
// after them in the same file shows them; a mapping whose id never appears as a security adds no
// row.
if (item is SecurityMappingMessage mapping)
secIds.SafeAdd(mapping.Mapping.StockSharpId, key => new()).Mappings[mapping.StorageName] = mapping.Mapping;
else
{
if (item is SecurityMessage secMsg)
{
var info = secIds.SafeAdd(secMsg.SecurityId, key => new());
info.Message = secMsg;
items.Add(info);
}
else if (item is QuoteChangeMessage qc)
items.AddRange(qc.ToTimeQuotes());
else
items.Add(item);

// The limit is checked per file, and break ends only the current file, so each later file still
// adds at least one row. A quote change can add several rows at once.
if (items.Count >= 100)
break;
}
}
}
catch (Exception ex)
{
logManager.Application.AddErrorLog(ex);
}
}
});

string name;

// Required fields get a column even when they are not selected.
var fields = new HashSet<FieldMapping>(settings.SelectedFields);
fields.AddRange(settings.AllFields.Where(f => f.IsRequired));

var isSec = settings.DataType == DataType.Securities;

foreach (var f in fields)
{
name = f.Name;

var column = new GridColumn
{
Header = f.DisplayName,
SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom,
AllowSorting = DefaultBoolean.True,
};

// A bracketed name such as "Ext[abc]" becomes the key "abc", which is read through
// DictionaryConverter from the mappings (securities) or the message.
var startIndex = name.IndexOf('[');
if (startIndex != -1)
{
var endIndex = name.IndexOf(']');
name = name.Substring(startIndex + 1, endIndex - startIndex - 1);
column.FieldName = name;

column.Binding = new System.Windows.Data.Binding
{
Path = new(
isSec ? "Mappings" : "Message",
Array.Empty<object>()
),
Converter = new DictionaryConverter(),
ConverterParameter = name
};
}
else
{
column.FieldName = name;

// The mapping stored under the adapter's storage name is used; a field name containing
// SecurityCode shows the adapter code, otherwise the board code.
if (f.IsAdapter)
{
var adapter = f.AdapterType.CreateAdapter();
var adapterStorageName = adapter.StorageName;

column.Binding = new System.Windows.Data.Binding
{
Path = new("Mappings", Array.Empty<object>()),
Converter = new SecurityCodeConverter(adapterStorageName, f.Name.Contains(nameof(SecurityId.SecurityCode))),
};

column.Header = $"{adapterStorageName} - {column.Header}";
}
else
{
column.Binding = new System.Windows.Data.Binding
{
Path = new((isSec ? "Message." : string.Empty) + name, Array.Empty<object>()),
};
}
}

DataGrid.Columns.Add(column);
}

DataGrid.ItemsSource = items;
}

private sealed class SecurityCodeConverter : System.Windows.Data.IValueConverter
{
private readonly string _key;
private readonly bool _isCode;

public SecurityCodeConverter(string key, bool isCode)
{
if (key.IsEmpty())
throw new ArgumentNullException(nameof(key));

_key = key;
_isCode = isCode;
}

object System.Windows.Data.IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
{
// A missing key yields UnsetValue, so the cell shows no value for that adapter.
if (!((IDictionary<string, SecurityIdMapping>)value).TryGetValue(_key, out var mapping))
return DependencyProperty.UnsetValue;

var secId = mapping.AdapterId;
return _isCode ? secId.SecurityCode : secId.BoardCode;
}

object System.Windows.Data.IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
=> throw new NotSupportedException();
}

private sealed class PreviewItem
{
/// <summary>
/// Keys ignore case, so storage names match regardless of letter case.
/// </summary>
private readonly IDictionary<string, SecurityIdMapping> _mappings = new Dictionary<string, SecurityIdMapping>(StringComparer.InvariantCultureIgnoreCase);

public SecurityMessage Message { get; set; }

public IDictionary<string, SecurityIdMapping> Mappings => this._mappings;
}
}
