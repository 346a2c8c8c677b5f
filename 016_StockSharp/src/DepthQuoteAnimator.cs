/*
 * Drives storyboard animations on this element's own properties for order activity at a depth
 * quote. EnqueueOrder sends Replace entries to one OrderStoryboardQueue and every other kind to
 * another. Each queue plays one batch at a time and merges waiting entries of the same kind into
 * one run whose volume is their sum. Before each run, a queue calls back into a supplied method
 * that adds or removes colour, text and opacity timelines and sets their durations. On completion
 * it starts the next batch, while ClearQueues and Dispose stop playback and drop waiting entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Ecng.Common;
using Ecng.ComponentModel;
using Ecng.Collections;


using StockSharp.Messages;
using StockSharp.Xaml;

using StockSharp.Localization;

sealed partial class DepthQuoteAnimator : FrameworkContentElement, IDisposable
{
	/// <summary>
	/// Immutable order event: side, price, animation kind and a volume that the constructor
	/// requires to be strictly positive, so merged sums are always above zero.
	/// </summary>
	public readonly struct OrderEntry
	{
		private readonly Sides _side;
		private readonly decimal _price;
		private readonly OrderAnimation _action;
		private readonly decimal _volume;

		public OrderEntry(Sides side, decimal price, OrderAnimation action, decimal volume)
		{
			if (volume <= 0)
				throw new ArgumentException(nameof(volume));

			_action = action;
			_price = price;
			_side = side;
			_volume = volume;
		}

		public OrderAnimation GetKind() => _action;

		public decimal Price => _price;

		public Sides Side => _side;

		public decimal Volume => _volume;
	}

	public static readonly DependencyProperty QuoteProperty = DependencyProperty.Register(nameof(Quote), typeof(QuoteRow), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(default(PropertyChangedCallback)));

	public static readonly DependencyProperty ActiveBackgroundProperty = DependencyProperty.Register(nameof(ActiveBackground),
			typeof(Brush), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));

	public static readonly DependencyProperty VolumeBackgroundProperty = DependencyProperty.Register(nameof(VolumeBackground),
			typeof(Brush), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));

	public static readonly DependencyProperty OverlayOpacityProperty = DependencyProperty.Register(nameof(OvelayOpacity),
			typeof(double), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(default(double)));

	public static readonly DependencyProperty ActiveTextProperty = DependencyProperty.Register(nameof(ActiveText),
			typeof(string), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(default(PropertyChangedCallback)));

	public static readonly DependencyProperty PendingTextProperty = DependencyProperty.Register(nameof(PendingText),
			typeof(string), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(default(PropertyChangedCallback)));

	public static readonly DependencyProperty OverlayTextProperty = DependencyProperty.Register(nameof(OverlayText),
			typeof(string), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(default(PropertyChangedCallback)));

	public static readonly DependencyProperty AnimatedVolumeProperty = DependencyProperty.Register(nameof(AnimatedVolume),
			typeof(string), typeof(DepthQuoteAnimator), new FrameworkPropertyMetadata(default(PropertyChangedCallback)));

	/// <summary>
	/// Formats a non-zero decimal through the optional delegate, or plain string conversion if none
	/// is given; zero or a non-decimal value becomes null, so no text shows.
	/// </summary>
	private sealed class DecimalTextConverter : IValueConverter
	{
		private readonly Func<decimal, string> _format;

		public DecimalTextConverter(Func<decimal, string> action = null)
		{
			_format = action;
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value is decimal vol && vol != 0 ? _format?.Invoke(vol) ?? Ecng.Common.Converter.To<string>(vol) : null;
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	private readonly MarketDepthControl _parent;
	private readonly OrderStoryboardQueue _storyboardMultiple;
	private readonly OrderStoryboardQueue _storyboardSimple;
	private readonly StringAnimationUsingKeyFrames _textActiveStringAnimation;
	private readonly StringAnimationUsingKeyFrames _volumeActiveStringAnimation;
	private readonly ColorAnimation _activeColorAnimation;
	private readonly ColorAnimation _volumeBgColorAnimation;
	private readonly DoubleAnimation _opacityAnimation;

	private static readonly DecimalTextConverter _percentConverter = new DecimalTextConverter();
	private static readonly DecimalTextConverter _volConverter = new DecimalTextConverter(d => LocalizedStrings.Volume + d);

	/// <summary>
	/// Bounds for each batch's delay in OrderStoryboardQueue.Apply: anything under 10 ms is raised
	/// to 10 ms, and while entries still wait, anything over 333 ms is cut to 333 ms.
	/// </summary>
	private static readonly TimeSpan _minAnimationDelay = TimeSpan.FromMilliseconds(10);
	private static readonly TimeSpan _maxAnimationDelay = TimeSpan.FromMilliseconds(333);

	public QuoteRow Quote
	{
		get => (QuoteRow)GetValue(QuoteProperty);
		set => SetValue(QuoteProperty, value);
	}

	public Brush ActiveBackground
	{
		get => (Brush)GetValue(ActiveBackgroundProperty);
		set => SetValue(ActiveBackgroundProperty, value);
	}

	public Brush VolumeBackground
	{
		get => (Brush)GetValue(VolumeBackgroundProperty);
		set => SetValue(VolumeBackgroundProperty, value);
	}

	public double OvelayOpacity
	{
		get => (double)GetValue(OverlayOpacityProperty);
		set => SetValue(OverlayOpacityProperty, value);
	}

	public string ActiveText
	{
		get => (string)GetValue(ActiveTextProperty);
		set => SetValue(ActiveTextProperty, value);
	}

	public string PendingText
	{
		get => (string)GetValue(PendingTextProperty);
		set => SetValue(PendingTextProperty, value);
	}

	public string OverlayText
	{
		get => (string)GetValue(OverlayTextProperty);
		set => SetValue(OverlayTextProperty, value);
	}

	public string AnimatedVolume
	{
		get => (string)GetValue(AnimatedVolumeProperty);
		set => SetValue(AnimatedVolumeProperty, value);
	}

	public void EnqueueOrder(OrderEntry action)
	{
		// With order animations turned off on the parent control, the entry is dropped rather than
		// queued.
		if (!_parent.UseOrderAnimations)
			return;

		(action.GetKind() == OrderAnimation.Replace ? _storyboardSimple : _storyboardMultiple).Enqueue(action);
	}

	public void ClearQueues()
	{
		_storyboardMultiple.Reset();
		_storyboardSimple.Reset();
	}

	public void Dispose()
	{
		ClearQueues();
	}

	/// <summary>
	/// Keeps the colour timeline only for a positive volume, then fades from the given colour to
	/// the same colour with alpha capped at 50; opaque red (alpha 255) ends at 50, while alpha 30
	/// stays 30.
	/// </summary>
	private void ApplyStoryboard(Storyboard storyboard, ColorAnimation overlay, decimal vol, Color color, TimeSpan delay, bool repeat)
	{
		if (!SettingStoryboard(storyboard, overlay, vol > 0))
			return;

		overlay.From = color;
		overlay.To = Color.FromArgb(Math.Min((byte)50, color.A), color.R, color.G, color.B);

		// Error flashes play three times, each a third of the delay, so 300 ms gives three 100 ms
		// runs; this explicit duration is not overwritten by Apply.
		if (repeat)
		{
			overlay.RepeatBehavior = new RepeatBehavior(3);
			overlay.Duration = new TimeSpan(delay.Ticks / 3);
		}
	}

	/// <summary>
	/// Shows the volume as text in one discrete key frame at time zero, and a zero volume removes
	/// the timeline instead.
	/// </summary>
	private void ApplyStoryboard(Storyboard storyboard, StringAnimationUsingKeyFrames animation, decimal vol)
	{
		if (!SettingStoryboard(storyboard, animation, vol > 0))
			return;

		var text = _percentConverter.Convert(vol, null, null, null) as string;

		animation.KeyFrames.Clear();
		animation.KeyFrames.Add(new DiscreteStringKeyFrame(text, KeyTime.FromTimeSpan(TimeSpan.Zero)));
	}

	/// <summary>
	/// Only Cancel and Error entries show volume; other kinds pass zero, which removes the volume
	/// text and volume background timelines and leaves just the active colour fade.
	/// </summary>
	private void ApplySimpleStoryboard(OrderStoryboardQueue storyboardHolder, OrderAnimation action, decimal vol, TimeSpan delay)
	{
		var hasVol = action == OrderAnimation.Cancel || action == OrderAnimation.Error;

		ApplyStoryboard(storyboardHolder.GetStoryboard(), _volumeActiveStringAnimation, hasVol ? vol : default);

		var color = action == OrderAnimation.Error ? _parent.ErrorAnimationColor : action == OrderAnimation.Cancel ? _parent.CancelAnimationColor : _parent.RegisterAnimationColor;
		ApplyStoryboard(storyboardHolder.GetStoryboard(), _activeColorAnimation, vol, color, delay, action == OrderAnimation.Error);
		ApplyStoryboard(storyboardHolder.GetStoryboard(), _volumeBgColorAnimation, hasVol ? vol : default , color, delay, action == OrderAnimation.Error);
	}

	/// <summary>
	/// For a positive volume, includes the text and opacity timelines and runs both for half the
	/// delay, so 333 ms gives 166.5 ms.
	/// </summary>
	private void ApplyComplexStroryboard(OrderStoryboardQueue storyboardHolder, OrderAnimation action, decimal vol, TimeSpan delay)
	{
		ApplyStoryboard(storyboardHolder.GetStoryboard(), _textActiveStringAnimation, vol);

		SettingStoryboard(storyboardHolder.GetStoryboard(), _opacityAnimation, vol > 0);

		var halfDelay = new TimeSpan(delay.Ticks / 2);

		_textActiveStringAnimation.Duration = _opacityAnimation.Duration = halfDelay;
	}

	/// <summary>
	/// Adds or removes the timeline so its presence matches include, does nothing if it already
	/// matches, and returns include so callers skip configuring a removed timeline.
	/// </summary>
	private bool SettingStoryboard(Storyboard storyboard, Timeline timeline, bool include)
	{
		if (storyboard.Children.Contains(timeline) == include)
			return include;

		if (include)
			storyboard.Children.Add(timeline);
		else
			storyboard.Children.Remove(timeline);

		return include;
	}

	/// <summary>
	/// Creates an animation aimed at the named property of this element; FillBehavior.Stop lets the
	/// property return to its base value once the animation ends.
	/// </summary>
	private T CreateAndSetTraget<T>(string name)
		where T : AnimationTimeline, new()
	{
		var result = new T
		{
			FillBehavior = FillBehavior.Stop,
		};

		Storyboard.SetTarget(result, this);
		Storyboard.SetTargetProperty(result, new PropertyPath(name));

		return result;
	}

	/// <summary>
	/// Serialises one storyboard: one batch is active at a time, later entries wait in _pending,
	/// and the supplied callback configures the storyboard before each start.
	/// </summary>
	private sealed class OrderStoryboardQueue
	{
		private readonly DepthQuoteAnimator _parent;
		private readonly Action<OrderStoryboardQueue, OrderAnimation, decimal, TimeSpan> _applyAction;
		private OrderEntry? _active;

		private readonly Storyboard _storyboard;
		private AnimationTimeline[] _timelines;
		private readonly List<OrderEntry> _pending = new List<OrderEntry>();

		public OrderStoryboardQueue(DepthQuoteAnimator parent, Action<OrderStoryboardQueue, OrderAnimation, decimal, TimeSpan> applyAction)
		{
			_parent = parent;
			_applyAction = applyAction;

			var storyboard = new Storyboard
			{
				FillBehavior = FillBehavior.Stop,
			};

			_storyboard = storyboard;

			GetStoryboard().Completed += OnComplated;
		}

		private MarketDepthControl Source => _parent._parent;

		public Storyboard GetStoryboard()
		{
			return _storyboard;
		}

		public AnimationTimeline[] GetTimelines()
		{
			return _timelines;
		}

		public void SetTimelines(AnimationTimeline[] value)
		{
			_timelines = value;
		}

		public void Enqueue(OrderEntry action)
		{
			_pending.Add(action);
			Apply();
		}

		public void Reset()
		{
			StopCurrent();

			_pending.Clear();
		}

		public void StopCurrent()
		{
			_active = null;

			GetStoryboard().Stop();
		}

		private void Apply()
		{
			// A running Error animation is never merged or interrupted; new entries wait for it to
			// complete.
			if (_active?.GetKind() == OrderAnimation.Error)
				return;

			if (!_pending.Any())
				return;

			var first = _pending[0];

			// A different kind waits for the running batch to finish, while the same kind joins
			// it, restarting with the combined volume.
			if (_active != null)
			{
				if (_active.Value.GetKind() != first.GetKind())
					return;
			}

			OrderEntry[] actions;

			// Error entries play one by one; any other kind takes every pending entry of that kind
			// at once, even ones queued behind other kinds.
			if (first.GetKind() == OrderAnimation.Error)
			{
				actions = new[] { first, };
				_pending.RemoveAt(0);	
			}
			else
			{
				actions = _pending.RemoveWhere(d => d.GetKind() == first.GetKind()).ToArray();
			}

			var act = actions[0].GetKind();

			// Adds the running batch's volume, so pending 5 and 3 joining an active 2 give 10.
			var vol = actions.Sum(d => d.Volume) + (_active?.Volume ?? default);

			// Undoes the repeat count and explicit duration of an earlier Error run on the queue's
			// registered timelines.
			GetTimelines().ForEach(a =>
			{
				a.Duration = Duration.Automatic;
				a.RepeatBehavior = new RepeatBehavior(1);
			});

			var delay = Source.AnimationDuration;

			if (delay < _minAnimationDelay)
				delay = _minAnimationDelay;

			// The cap applies only while more entries wait, so a backlog drains faster; a 1 s
			// setting becomes 333 ms with a backlog and stays 1 s otherwise.
			if (_pending.Any() && delay > _maxAnimationDelay)
				delay = _maxAnimationDelay;

			_applyAction(this, act, vol, delay);

			// Timelines the callback left on Automatic get the full delay, while those it timed
			// itself keep their values.
			GetStoryboard().Children.Where(t => t.Duration == Duration.Automatic).ForEach(t => t.Duration = delay);

			// The merged batch becomes active and takes its side and price from its first entry.
			_active = new OrderEntry(actions[0].Side, actions[0].Price, act, vol);

			GetStoryboard().Begin(_parent, true);
		}

		/// <summary>
		/// When a batch finishes, the queue goes idle and at once tries the next pending entries.
		/// </summary>
		private void OnComplated(object sender, EventArgs e)
		{
			_active = null;
			Apply();
		}
	}
}
