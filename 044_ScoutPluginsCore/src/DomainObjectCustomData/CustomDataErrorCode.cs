namespace Scout.Plugins.Core.DomainObjectCustomData
{
	/// <summary>
	/// Unknown is implicitly 0 and is the default. NotLicensed is 1 and NotFound is 2.
	/// </summary>
	public enum CustomDataErrorCode : byte
	{
		/// <summary>
		/// As the zero value, Unknown also describes a response whose code was never set.
		/// </summary>
		Unknown,
        /// <summary>
        /// Пользовательский тип не лицензирован администрированием
        /// </summary>
        NotLicensed,
        /// <summary>
        /// Пользовательские данные для доменного объекта не найдены
        /// </summary>
        NotFound,
        /// <summary>
        /// The custom data was read without an error.
        /// </summary>
        NoError
    }
}
