// Stand-in for DevExpress.Utils, DevExpress.Utils.Svg, DevExpress.Data, DevExpress.XtraGrid and DevExpress.Mvvm: the types the project calls.
namespace DevExpress.Utils
{
	/// <summary>A three-state boolean.</summary>
	public enum DefaultBoolean
	{
		/// <summary>Yes.</summary>
		True,
		/// <summary>No.</summary>
		False,
		/// <summary>The default.</summary>
		Default,
	}
}

namespace DevExpress.Utils.Extensions
{
	/// <summary>Holds the namespace the project imports; nothing in it is called.</summary>
	public static class UtilsExtensions
	{
	}
}

namespace DevExpress.Utils.Svg
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Media;

	/// <summary>A style of an SVG element: named values.</summary>
	public class SvgStyle
	{
		/// <summary>The values by name.</summary>
		public IDictionary<string, string> Values { get; } = new Dictionary<string, string>();

		/// <summary>Sets a value.</summary>
		public void SetValue(string name, string value) => Values[name] = value;
	}

	/// <summary>An element of an SVG image: its styles and its attributes.</summary>
	public class SvgElement
	{
		/// <summary>The drawing the element paints.</summary>
		public Drawing Drawing { get; set; }

		/// <summary>The styles.</summary>
		public List<SvgStyle> Styles { get; } = new();

		/// <summary>The attributes.</summary>
		public Hashtable Attributes { get; } = new();
	}

	/// <summary>An SVG image: a list of elements.</summary>
	public class SvgImage
	{
		/// <summary>An empty image.</summary>
		public SvgImage()
		{
		}

		/// <summary>An image of the drawing's leaves, one element each.</summary>
		public SvgImage(Drawing drawing)
		{
			void Add(Drawing d)
			{
				if (d is DrawingGroup g)
					foreach (var child in g.Children)
						Add(child);
				else if (d != null)
					Elements.Add(new SvgElement { Drawing = d });
			}

			Add(drawing);
		}

		/// <summary>The elements.</summary>
		public List<SvgElement> Elements { get; } = new();

		/// <summary>A copy in which the action has seen each element's copy and attribute table.</summary>
		public object Clone(Action<SvgElement, Hashtable> process)
		{
			var clone = new SvgImage();

			foreach (var elem in Elements)
			{
				var copy = new SvgElement { Drawing = elem.Drawing?.Clone() };
				copy.Styles.AddRange(elem.Styles.Select(s =>
				{
					var style = new SvgStyle();
					foreach (var pair in s.Values)
						style.SetValue(pair.Key, pair.Value);
					return style;
				}));

				foreach (DictionaryEntry entry in elem.Attributes)
					copy.Attributes[entry.Key] = entry.Value;

				process?.Invoke(copy, copy.Attributes);
				clone.Elements.Add(copy);
			}

			return clone;
		}

		/// <summary>The drawing of all elements, their fill and stroke attributes applied.</summary>
		public Drawing Render()
		{
			var group = new DrawingGroup();

			foreach (var elem in Elements)
			{
				var d = elem.Drawing;

				if (d is GeometryDrawing g)
				{
					if (elem.Attributes["fill"] is string fill)
						g.Brush = (Brush)new BrushConverter().ConvertFromString(fill);
					if (elem.Attributes["stroke"] is string stroke)
						g.Pen = new Pen((Brush)new BrushConverter().ConvertFromString(stroke), g.Pen?.Thickness ?? 1);
				}

				if (d != null)
					group.Children.Add(d);
			}

			return group;
		}
	}
}

namespace DevExpress.Data
{
	/// <summary>Kinds of summaries.</summary>
	public enum SummaryItemType
	{
		/// <summary>Row count.</summary>
		Count,
		/// <summary>Computed by the CustomSummary event.</summary>
		Custom,
	}

	/// <summary>Stages of a custom summary.</summary>
	public enum CustomSummaryProcess
	{
		/// <summary>Before the rows.</summary>
		Start,
		/// <summary>Per row.</summary>
		Calculate,
		/// <summary>After the rows.</summary>
		Finalize,
	}
}

namespace DevExpress.Data.Filtering
{
	using System;

	/// <summary>A filter expression.</summary>
	public class CriteriaOperator
	{
		private CriteriaOperator(string text) => Text = text;

		/// <summary>The expression with its parameters filled in.</summary>
		public string Text { get; }

		/// <summary>Fills each '?' with the next parameter, quoted.</summary>
		public static CriteriaOperator Parse(string criteria, params object[] parameters)
		{
			if (criteria == null)
				throw new ArgumentNullException(nameof(criteria));

			var parts = criteria.Split('?');
			var text = parts[0];

			for (var i = 1; i < parts.Length; i++)
				text += "'" + Convert.ToString(parameters[i - 1])?.Replace("'", "''") + "'" + parts[i];

			return new CriteriaOperator(text);
		}

		/// <inheritdoc />
		public override string ToString() => Text;
	}
}

namespace DevExpress.Data.Mask
{
	/// <summary>Base of input mask managers.</summary>
	public abstract class MaskManager
	{
	}
}

namespace DevExpress.XtraGrid
{
	/// <summary>How a column sorts.</summary>
	public enum ColumnSortMode
	{
		/// <summary>By value.</summary>
		Value,
		/// <summary>By a custom comparison.</summary>
		Custom,
	}
}

namespace DevExpress.Mvvm
{
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>A view model that stores its property values and reports their changes.</summary>
	public abstract class BindableBase : INotifyPropertyChanged
	{
		private readonly Dictionary<string, object> _values = new();

		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>The stored value of the property.</summary>
		protected T GetValue<T>(string propertyName) => _values.TryGetValue(propertyName, out var v) ? (T)v : default;

		/// <summary>Stores the value and reports a change.</summary>
		protected bool SetValue<T>(T value, string propertyName)
		{
			if (_values.TryGetValue(propertyName, out var old) && Equals(old, value))
				return false;

			_values[propertyName] = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

		/// <summary>Reports a change of the property.</summary>
		protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
