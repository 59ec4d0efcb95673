namespace SELVARIA
{
	/// <summary>
	/// Represents all topics string for subscribed topic;
	/// </summary>
	public static class Topics
	{
		/// <summary>
		/// Event broker topic names. Publishers and subscribers match on the exact string, so
		/// changing a value disconnects them unless both sides use this constant.
		/// </summary>
		public const string DataLoadEvent = "event://DataLoaded";
		public const string CardCreatedEvent = "event://CardCreated";
		public const string CardProcessedEvent = "event://CardProcessed";
		public const string CardParsingErrorEvent = "event://CardParsingErrorEvent";
		public const string ScanCreatedEvent = "event://ScanCreatedEvent";
		public const string InitializeDevice = "event://Device/Initialize";
		public const string ConfigureDevice = "event://Device/Configure";
		public const string AlwaysOnTopCommand = "event://AlwaysOnTopCommand";
		public const string UpdateCard = "event://UpdateCard";
		public const string AttentionRequired = "event://AttentionRequired";
		public const string SwitchView = "event://SwitchView";
		public const string DailyReport = "event://DailyReport";
		public const string CommentsCommandChanged = "event://CommentsCommand";
		public const string UniqueVisitorsReport = "event://UniqueVisitorsReport";
		public const string ExitDisposeHotKey = "event://ExitDisposeHotKey";
	}
}
