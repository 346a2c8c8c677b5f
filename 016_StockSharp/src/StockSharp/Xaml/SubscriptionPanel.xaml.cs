/*
 * Displays sessions and their data subscriptions in a grid and turns button clicks into request
 * events for the host to handle. The panel owns a session dictionary and a subscription list. A
 * private row collection watches both and rebuilds the grid's item source: each subscription gets
 * a row paired with its session, and a session with no subscriptions gets a placeholder row with
 * no subscription. Buttons act on the selected subscriptions or, when none is selected, on the
 * selected session. Group rows get custom summaries for session fields and summed traffic, and are
 * expanded or collapsed as rows change.
 */
namespace StockSharp.Xaml;

using Ecng.Xaml.Converters;

/// <summary>
/// Connections control panel.
/// </summary>
public partial class SubscriptionPanel : IPersistable, ISubscriptionsView
{
	/// <summary>
	/// Rows kept in step with the panel's session dictionary and subscription list. A change to
	/// either calls UpdateAll, which reconciles all rows instead of applying only the items named
	/// in the change event.
	/// </summary>
	private class SubscriptionRowCollection : ObservableCollection<SubscriptionRow>
	{
		private readonly ObservableCollection<SubscriptionInfo> _subscriptions;
		private readonly ObservableDictionary<string, SessionInfo> _connections;

		public SubscriptionRowCollection(ObservableDictionary<string, SessionInfo> connections, ObservableCollection<SubscriptionInfo> subscriptions)
		{
			_connections = connections;
			_subscriptions = subscriptions;

			_connections.CollectionChanged += OnConnectionsChanged;
			_subscriptions.CollectionChanged += OnSubscriptionsChanged;

			UpdateAll();
			this.AddRange(_subscriptions.Select(ToItem));
		}

		/// <summary>
		/// Raised after the first subscription of a session gets a row, with that session as the
		/// argument.
		/// </summary>
		private Action<SessionInfo> _sessionAdded;

		public void SubscribeSessionAdded(Action<SessionInfo> handler)
			=> _sessionAdded += handler;

		public void UnsubscribeSessionAdded(Action<SessionInfo> handler)
			=> _sessionAdded -= handler;

		/// <summary>
		/// Returns null when the subscription's session id is not a key in the session dictionary.
		/// </summary>
		private SubscriptionRow ToItem(SubscriptionInfo s)
		{
			var session = _connections.TryGetValue(s.Session.Id);

			return session != null ? new(session, s) : null;
		}

		/// <summary>
		/// Reconciles in three passes: remove rows that no longer fit, add rows for subscriptions
		/// not yet shown, then add placeholders for sessions left with no row. Example: session A
		/// has no subscriptions and so has one placeholder. When a subscription for A arrives, the
		/// placeholder is removed because A's id is now in subscriptionSet, and a row (A,
		/// subscription) is added.
		/// </summary>
		private void UpdateAll()
		{
			var subscriptionSet = _subscriptions.Select(s => s.Session.Id).ToSet();
			// Subscriptions that already have a row; the add pass below skips them so they are not
			// shown twice.
			var subscriptionItemSet = this.Select(d => d.Info).ToSet();
			// A row is dropped when it is a placeholder whose session now has a subscription, when
			// its session left the dictionary, or when its subscription left the list.
			this.RemoveWhere(d
				=> (d.HasNoInfo() && subscriptionSet.Contains(d.Session.Id))
					|| !_connections.ContainsKey(d.Session.Id)
					|| (d.Info != null && !_subscriptions.Contains(d.Info))
				);

			// A subscription whose session is not in the dictionary gets no row until that session
			// is added.
			_subscriptions
				.Where(s => _connections.ContainsKey(s.Session.Id) && !subscriptionItemSet.Contains(s))
				.ForEach(info => Add(new(_connections[info.Session.Id], info)));

			// Checks the rows as they stand after the first two passes, so a session gets a
			// placeholder only when it has no row of any kind.
			_connections
				.Where(p => this.FirstOrDefault(c => c.Session.Id == p.Key) == null)
				.ForEach(info => Add(new(info.Value, null)));
		}

		/// <summary>
		/// The first-subscription test must run before UpdateAll, because afterwards the new row
		/// exists and the session would no longer look new. Only the first item of NewItems is
		/// tested.
		/// </summary>
		private void OnSubscriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			SessionInfo session = null;

			var isFirstSubscription
				= e.NewItems?.Count > 0
				  && e.NewItems[0] is SubscriptionInfo info
				  && (session = _connections.TryGetValue(info.Session.Id)) != null
				  && !this.Any(d => !d.HasNoInfo() && d.Session.Id == info.Session.Id);

			UpdateAll();

			if (isFirstSubscription)
				_sessionAdded?.Invoke(session);
		}

		private void OnConnectionsChanged(object sender, NotifyCollectionChangedEventArgs e)
			=> UpdateAll();
	}

	/// <summary>
	/// One grid row: a session plus either one of its subscriptions or null, which marks a
	/// placeholder row.
	/// </summary>
	private class SubscriptionRow
	{
		public SubscriptionRow(SessionInfo session, SubscriptionInfo subscription)
		{
			Session = session;
			Info = subscription;

			// Throws when the subscription's session id differs from the row session's id,
			// ignoring case.
			if (subscription != null
				&& !session.Id.CompareIgnoreCase(subscription.Session.Id))
				throw new ArgumentException(nameof(session));
		}

		public SessionInfo Session { get; }
		public SubscriptionInfo Info { get; }

		public bool HasNoInfo()
			=> Info == null;
	}

	/// <summary>
	/// Property names used both as summary field names and as the keys OnCustomSummary dispatches
	/// on, which keeps each summary item paired with its branch.
	/// </summary>
	private static readonly string _isConnectedKey = nameof(SessionInfo.IsConnected);
	private static readonly string _creationTimeKey = nameof(SessionInfo.CreationTime);
	private static readonly string _updatedTimeKey = nameof(SessionInfo.UpdatedTime);
	private static readonly string _addressKey = nameof(SessionInfo.Address);
	private static readonly string _bytesSentKey = nameof(SubscriptionInfo.BytesSent);
	private static readonly string _bytesReceivedKey = nameof(SubscriptionInfo.BytesReceived);

	/// <summary>
	/// Turns summed byte counts into readable sizes in the Finalize step of OnCustomSummary.
	/// </summary>
	private readonly IValueConverter _fileSizeConverter;

	private readonly ObservableCollection<SubscriptionInfo> _subscriptions = [];
	private readonly ObservableDictionary<string, SessionInfo> _sessions = [];

	/// <summary>
	/// Connections control panel.
	/// </summary>
	public SubscriptionPanel()
	{
		_fileSizeConverter = new FileSizeConverter();

		InitializeComponent();

		// Built after InitializeComponent so gridControl exists. It reads the panel's own
		// dictionary and list, so a host edits Sessions and Subscriptions and the grid follows.
		var source = new SubscriptionRowCollection(_sessions, _subscriptions);
		gridControl.ItemsSource = source;

		// A session's first subscription expands that session's group; any other change to the
		// rows only re-runs the collapse rule.
		source.SubscribeSessionAdded(session => UpdateGroupsCollapseState(session));
		source.CollectionChanged += (_, _) => UpdateGroupsCollapseState(null);

		// The Count item on creation time is hidden; every Custom item gets its value from
		// OnCustomSummary.
		gridControl.GroupSummary.Clear();
		gridControl.GroupSummary.Add(new GridSummaryItem
		{
			FieldName = _creationTimeKey,
			SummaryType = SummaryItemType.Count,
			Visible = false,
		});

		gridControl.GroupSummary.Add(new GridSummaryItem
		{
			FieldName = _bytesSentKey,
			SummaryType = SummaryItemType.Custom,
			DisplayFormat = LocalizedStrings.Sent + ": {0}",
		});

		gridControl.GroupSummary.Add(new GridSummaryItem
		{
			FieldName = _bytesReceivedKey,
			SummaryType = SummaryItemType.Custom,
			DisplayFormat = LocalizedStrings.Received + ": {0}",
		});

		gridControl.GroupSummary.Add(new GridSummaryItem
		{
			FieldName = _isConnectedKey,
			SummaryType = SummaryItemType.Custom,
			DisplayFormat = LocalizedStrings.Connected + ": {0}",
		});

		gridControl.GroupSummary.Add(new GridSummaryItem
		{
			FieldName = _creationTimeKey,
			SummaryType = SummaryItemType.Custom,
			DisplayFormat = LocalizedStrings.Time + ": {0}",
		});

		gridControl.GroupSummary.Add(new GridSummaryItem
		{
			FieldName = _updatedTimeKey,
			SummaryType = SummaryItemType.Custom,
			DisplayFormat = LocalizedStrings.Str2331 + ": {0}",
		});

		gridControl.GroupSummary.Add(new GridSummaryItem
		{
			FieldName = _addressKey,
			SummaryType = SummaryItemType.Custom,
			DisplayFormat = LocalizedStrings.Address + ": {0}",
		});
	}

	/// <summary>
	/// All subscriptions info.
	/// </summary>
	public IList<SubscriptionInfo> Subscriptions => _subscriptions;

	/// <summary>
	/// All sessions info. The key is session ID.
	/// </summary>
	public IDictionary<string, SessionInfo> Sessions => _sessions;

	/// <summary>
	/// Selected subscriptions.
	/// </summary>
	public IEnumerable<SubscriptionInfo> SelectedSubscriptions => gridControl.SelectedItems
		.Cast<SubscriptionRow>()
		.Where(d => !d.HasNoInfo())
		.Select(d => d.Info);

	/// <summary>
	/// Subscription adding requested.
	/// </summary>
	public event Action<SubscriptionInfo> SubscriptionAdding;

	/// <summary>
	/// Subscription editing requested.
	/// </summary>
	public event Action<SubscriptionInfo> SubscriptionEditing;

	/// <summary>
	/// Subscription removing requested.
	/// </summary>
	public event Action<SubscriptionInfo> SubscriptionRemoving;

	/// <summary>
	/// Subscription suspending requested.
	/// </summary>
	public event Action<SubscriptionInfo> SubscriptionSuspending;

	/// <summary>
	/// Subscription resuming requested.
	/// </summary>
	public event Action<SubscriptionInfo> SubscriptionResuming;

	/// <summary>
	/// Session editing requested.
	/// </summary>
	public event Action<SessionInfo> SessionEditing;

	/// <summary>
	/// Session removing requested.
	/// </summary>
	public event Action<SessionInfo> SessionRemoving;

	/// <summary>
	/// Session suspending requested.
	/// </summary>
	public event Action<SessionInfo> SessionSuspending;

	/// <summary>
	/// Session resuming requested.
	/// </summary>
	public event Action<SessionInfo> SessionResuming;

	/// <summary>
	/// Refresh the subscription.
	/// </summary>
	/// <param name="subscription">Subscription info.</param>
	public void UpdateSubscription(SubscriptionInfo subscription)
		=> subscription.RefreshSubscription();

	/// <summary>
	/// Whether the interaction panel is visible.
	/// </summary>
	public bool IsInteracted
	{
		get => interactionPanel.GetVisibility();
		set => interactionPanel.SetVisibility(value);
	}

	private SubscriptionInfo GetSelectedSubscription()
		=> SelectedSubscriptions.FirstOrDefault();

	/// <summary>
	/// Selected session.
	/// </summary>
	public SessionInfo SelectedSession
	{
		get
		{
			var handles = gridControl.GetSelectedRowHandles();
			if (handles is not { Length: > 0 })
				return null;

			// Only the first selected handle is used. A negative handle is treated as a group row,
			// and its session comes from its first child; the result is null when nothing is
			// selected or the group has no children.
			var rowHandle = handles[0];

			if (rowHandle < 0)
			{
				if (gridControl.GetChildRowCount(rowHandle) == 0)
					return null;

				return (gridControl.GetRow(gridControl.GetChildRowHandle(rowHandle, 0)) as SubscriptionRow)?.Session;
			}

			return (gridControl.GetRow(rowHandle) as SubscriptionRow)?.Session;
		}
	}

	private void SubscriptionGrid_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
	{
		// Placeholder rows give no subscription, so selecting one still enables the buttons
		// through its session.
		var isSubscription = GetSelectedSubscription() != null;
		var isSession = SelectedSession != null;

		var subscriptionOrSession = isSubscription || isSession;

		// Each button also needs a handler on the matching subscription event, even when a click
		// would raise the session event instead.
		editButton.IsEnabled = subscriptionOrSession && SubscriptionEditing != null;
		deleteButton.IsEnabled = subscriptionOrSession && SubscriptionRemoving != null;
		suspendButton.IsEnabled = subscriptionOrSession && SubscriptionSuspending != null;
		resumeButton.IsEnabled = subscriptionOrSession && SubscriptionResuming != null;
	}

	/// <summary>
	/// Adding requires a selected session, the one AddBtn_OnClick uses.
	/// </summary>
	private void SubscriptionGrid_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
		=> addButton.IsEnabled = SubscriptionAdding != null && SelectedSession != null;

	/// <summary>
	/// Double-clicking a row behaves like the edit button; the null event args are not read.
	/// </summary>
	private void SubscriptionGrid_OnItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
		=> EditBtn_OnClick(sender, null);

	/// <summary>
	/// A row stays allowed only if one of its child rows holds a subscription. When none does,
	/// including when it has no children, Allow is set to false.
	/// </summary>
	private void SessionGrid_OnRowAllow(object sender, RowAllowEventArgs e)
	{
		var childRowCount = gridControl.GetChildRowCount(e.RowHandle);

		for (var i = 0; i < childRowCount; i++)
		{
			var childRowHandle = gridControl.GetChildRowHandle(e.RowHandle, i);

			if (gridControl.GetRow(childRowHandle) is SubscriptionRow item
				&& !item.HasNoInfo())
				return;
		}

		e.Allow = false;
	}

	private void AddBtn_OnClick(object sender, RoutedEventArgs e)
	{
		var wnd = new SubscriptionCreateWindow();

		var session = SelectedSession;

		// Nothing is raised without a selected session, and a cancelled dialog or null
		// subscription also stops here. The new SubscriptionInfo pairs the selected session with
		// the dialog's subscription.
		if (session == null || !wnd.ShowModal(this) || wnd.Subscription == null)
			return;

		SubscriptionAdding?.Invoke(new(session, wnd.Subscription));
	}

	private void EditBtn_OnClick(object sender, RoutedEventArgs e)
	{
		// Edit uses only the first selected subscription; with none selected it edits the selected
		// session instead.
		var subscription = GetSelectedSubscription();

		if (subscription == null)
		{
			if (SelectedSession is { } session)
				SessionEditing?.Invoke(session);
		}
		else
			SubscriptionEditing?.Invoke(subscription);
	}

	private void RemoveBtn_OnClick(object sender, RoutedEventArgs e)
	{
		// Every selected subscription is raised in turn. The session event is raised only when no
		// subscription is selected.
		var subscriptions = SelectedSubscriptions.ToArray();

		if (subscriptions.Length == 0)
		{
			if (SelectedSession is { } session)
				SessionRemoving?.Invoke(session);
		}
		else
		{
			foreach (var subscription in subscriptions)
				SubscriptionRemoving?.Invoke(subscription);
		}
	}

	private void SuspendBtn_OnClick(object sender, RoutedEventArgs e)
	{
		// Same fallback as removal: all selected subscriptions, otherwise the selected session.
		var subscriptions = SelectedSubscriptions.ToArray();

		if (subscriptions.Length == 0)
		{
			if (SelectedSession is { } session)
				SessionSuspending?.Invoke(session);
		}
		else
		{
			foreach (var subscription in subscriptions)
				SubscriptionSuspending?.Invoke(subscription);
		}
	}

	private void ResumeBtn_OnClick(object sender, RoutedEventArgs e)
	{
		// Same fallback as removal: all selected subscriptions, otherwise the selected session.
		var subscriptions = SelectedSubscriptions.ToArray();

		if (subscriptions.Length == 0)
		{
			if (SelectedSession is { } session)
				SessionResuming?.Invoke(session);
		}
		else
		{
			foreach (var subscription in subscriptions)
				SubscriptionResuming?.Invoke(subscription);
		}
	}

	/// <summary>
	/// Walks the visible group rows. When a session is given, a group whose first child belongs to
	/// it is expanded and skipped. Otherwise a group whose only child is a placeholder is
	/// collapsed, so sessions without subscriptions stay folded.
	/// </summary>
	private void UpdateGroupsCollapseState(SessionInfo session)
	{
		var visibleRowCount = gridControl.VisibleRowCount;

		for (var rowIndex = 0; rowIndex < visibleRowCount; rowIndex++)
		{
			var rowHandle = gridControl.GetRowHandleByVisibleIndex(rowIndex);
			if (!gridControl.IsGroupRowHandle(rowHandle))
				continue;

			var childCount = gridControl.GetChildRowCount(rowHandle);
			if (childCount > 0)
			{
				if (session != null)
				{
					var handle = gridControl.GetChildRowHandle(rowHandle, 0);
					// Compares the session by reference, the same instance taken from the
					// dictionary.
					if ((gridControl.GetRow(handle) as SubscriptionRow)?.Session == session)
					{
						gridControl.ExpandGroupRow(rowHandle);
						continue;
					}
				}
			}

			// Reached for every group not expanded above, including groups with more than one
			// child, which are left as they are.
			if (childCount == 1)
			{
				var handle = gridControl.GetChildRowHandle(rowHandle, 0);
				if ((gridControl.GetRow(handle) as SubscriptionRow)?.HasNoInfo() == true)
					gridControl.CollapseGroupRow(rowHandle);
			}
		}
	}

	private void OnCustomSummary(object sender, CustomSummaryEventArgs e)
	{
		// Only group summaries from GridSummaryItem entries are computed; total summaries fall
		// through unchanged.
		if (e.Item is not GridSummaryItem gridSummaryItem || !e.IsGroupSummary)
			return;

		if (gridSummaryItem.FieldName == _isConnectedKey)
		{
			// Each call overwrites TotalValue with the current row's session value, so the group
			// shows the value from the last row the grid passes in.
			e.TotalValue = (e.Row as SubscriptionRow)?.Session.IsConnected.ToString();
		}
		else if (gridSummaryItem.FieldName == _creationTimeKey)
		{
			e.TotalValue = (e.Row as SubscriptionRow)?.Session.CreationTime.ToString(@"yyyy-MM-dd HH:mm:ss.fff");
		}
		else if (gridSummaryItem.FieldName == _updatedTimeKey)
		{
			e.TotalValue = (e.Row as SubscriptionRow)?.Session.UpdatedTime.ToString(@"yyyy-MM-dd HH:mm:ss.fff");
		}
		else if (gridSummaryItem.FieldName == _addressKey)
		{
			e.TotalValue = (e.Row as SubscriptionRow)?.Session.Address.To<string>();
		}
		else if (gridSummaryItem.FieldName == _bytesSentKey || gridSummaryItem.FieldName == _bytesReceivedKey)
		{
			// Placeholder rows have no subscription and add 0.
			var selector = gridSummaryItem.FieldName == _bytesSentKey
				? new Func<SubscriptionRow, long>(item => item?.Info?.BytesSent ?? 0)
				: item => item?.Info?.BytesReceived ?? 0;

			// Start stores a boxed int 0; casting a boxed int with "as long?" gives null, and "??
			// 0L" turns that into zero. Example: rows with 1024 and 2048 bytes sent give 1024,
			// then 3072, and Finalize passes 3072 to the size converter.
			e.TotalValue = e.SummaryProcess switch
			{
				CustomSummaryProcess.Start => 0,
				CustomSummaryProcess.Calculate => ((e.TotalValue as long?) ?? 0L) + selector(e.Row as SubscriptionRow),
				CustomSummaryProcess.Finalize => _fileSizeConverter.Convert((e.TotalValue as long?) ?? 0L, null, null, null),
				_ => e.TotalValue,
			};
		}
	}

	/// <summary>
	/// Load settings.
	/// </summary>
	/// <param name="storage">Settings storage.</param>
	public void Load(SettingsStorage storage)
		=> gridControl.Load(storage.GetValue<SettingsStorage>(nameof(BaseGridControl)));

	/// <summary>
	/// Save settings.
	/// </summary>
	/// <param name="storage">Settings storage.</param>
	public void Save(SettingsStorage storage)
		=> storage.SetValue(nameof(BaseGridControl), gridControl.Save());
}
