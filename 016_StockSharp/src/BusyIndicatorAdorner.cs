/*
 * Covers an adorned element with a translucent gray layer and a centred panel holding an
 * in-progress label, a 0–100 percent progress bar and a Cancel button. Callers report progress
 * through SetProgress and subscribe to cancellation with AddCancelHandler and RemoveCancelHandler,
 * and a click invokes every registered handler. The panel is the adorner's only visual child,
 * exposed to WPF through the VisualCollection and the two visual-child overrides.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;

using StockSharp.Localization;

sealed class BusyIndicatorAdorner : Adorner
{
	private readonly VisualCollection _visuals;
	private readonly ProgressBarEdit _progress;
	private readonly StackPanel _panel;

	/// <summary>
	/// Backs the add and remove methods; it stays null until a handler is added, hence the
	/// null-conditional invoke on click.
	/// </summary>
	private event Action _canceled;

	public BusyIndicatorAdorner(UIElement adornedElement)
		: base(adornedElement)
	{
		_visuals = new VisualCollection(this);

		var label = new Label
		{
			Content = LocalizedStrings.InProgress,
			HorizontalContentAlignment = HorizontalAlignment.Center,
			Margin = new Thickness(3),
		};

		_progress = new ProgressBarEdit
		{
			StyleSettings = new ProgressBarStyleSettings(),
			Width = 200,
			Height = 20,
			Minimum = 0,
			Maximum = 100,
			IsPercent = true,
			DisplayFormatString = "",
			ContentDisplayMode = ContentDisplayMode.Value,
			Margin = new Thickness(3),
		};

		var cancelButton = new SimpleButton
		{
			Content = LocalizedStrings.Cancel,
			HorizontalContentAlignment = HorizontalAlignment.Center,
			Margin = new Thickness(3),
			Width = 80,
		};
		cancelButton.Click += OnCancelClick;

		_panel = new StackPanel
		{
			Orientation = Orientation.Vertical,
			Background = new SolidColorBrush(Colors.Gray) { Opacity = 0.8 },
		};

		_panel.Children.Add(label);
		_panel.Children.Add(_progress);
		_panel.Children.Add(cancelButton);

		_visuals.Add(_panel);
	}

	protected override int VisualChildrenCount => _visuals.Count;

	public void AddCancelHandler(Action handler)
	{
		_canceled += handler;
	}

	public void RemoveCancelHandler(Action handler)
	{
		_canceled -= handler;
	}

	public void SetProgress(int value)
	{
		_progress.Value = value;
	}

	protected override Visual GetVisualChild(int index)
	{
		return _visuals[index];
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		var background = new SolidColorBrush(Colors.Gray) { Opacity = 0.4 };

		// Shades the adorner's desired area at 40% opacity under the panel, which has its own
		// denser 80% gray background.
		drawingContext.DrawRectangle(background, new Pen(Brushes.Gray, 1), new Rect(new Point(0, 0), DesiredSize));

		base.OnRender(drawingContext);
	}

	protected override Size ArrangeOverride(Size finalSize)
	{
		// Centres the panel and limits it to the available size; a 400×300 area with a 200×100
		// panel gives left 100 and top 100.
		var left = finalSize.Width / 2 - _panel.ActualWidth / 2;
		var top = finalSize.Height / 2 - _panel.ActualHeight / 2;
		var width = Math.Min(finalSize.Width, _panel.ActualWidth);
		var height = Math.Min(finalSize.Height, _panel.ActualHeight);

		_panel.Arrange(new Rect(left, top, width, height));

		return finalSize;
	}

	private void OnCancelClick(object sender, RoutedEventArgs e)
	{
		_canceled?.Invoke();
	}
}
