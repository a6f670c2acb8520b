namespace Scout.Explorer.Modules.OnlineData {
    /// <summary>
    /// Values are fixed explicitly, so existing numbers must not change when states are added or
    /// reordered.
    /// </summary>
    public enum OnlineStatus : int {
			/// <summary>
			/// Online
			/// </summary>
        Online = 0,

			/// <summary>
			/// Delay
			/// </summary>
        Delay = 1,

			/// <summary>
			/// Offline
			/// </summary>
        Offline = 2
    }
}
