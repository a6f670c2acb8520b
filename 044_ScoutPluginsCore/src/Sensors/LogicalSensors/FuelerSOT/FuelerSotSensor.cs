using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelCounting;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect;

using Scout.Infrastructure;
using System.Globalization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSOT
{
    /// <summary>
    /// Logical sensor that ties together the flow-counting, vehicle-ID, section and operator-ID
    /// sensors. It holds the limits for measuring refuelling time and stores them as string
    /// key-value pairs.
    /// </summary>
    public class FuelerSotSensor : LogicalSensor<System.Double>
    {
        #region Settings Keys
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Boolean"/></para>
        /// <para>Określa czy czujnik ma używać określonego z góry czasu TOV.</para>
        /// </summary>
        private const String UseTimeOutKey = "fuelsot_uto";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.TimeSpan"/></para>
        /// <para>Określa czas TOV dla DOT tankowania, używany wtedy, gdy <see cref="UseTimeOut" />
        /// jest ustawione na <see cref="System.Boolean.True"/>.</para>
        /// </summary>
        private const String TimeoutKey = "fuelsot_timeout";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Int32"/></para>
        /// <para>Określa czas TOV dla DOT tankowania w sekundach, używany wtedy, gdy <see cref="UseTimeOut" />
        /// jest ustawione na <see cref="System.Boolean.True"/>. Zastępuje ustawienie <see cref="TimeoutKey" />.
        /// </para>
        /// </summary>
        private const String TovKey = "fuelsot_tov";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Boolean"/></para>
        /// <para>Określa czy obliczany czas nie ma uwzględniac ruchów tankowania.</para>
        /// </summary>
        private const String NoMovingsKey = "fuelsot_nomovings";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Boolean"/></para>
        /// <para>Określa czy obliczany czas ma uwzględniac przerwy w tankowaniu.</para>
        /// </summary>
        private const String BreaksKey = "fuelsot_breaks";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.TimeSpan"/></para>
        /// <para>Określa czas trwania identyfikacji pojazdu, potrzebny do zakończenia tankowania.</para>
        /// </summary>
        private const String IdentificationTimeoutKey = "fuelsot_id_timeout";

        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.TimeSpan"/></para>
        /// <para>Określa maksymalny czas trwania sesji w trybie zarządzane. Jeśli pusty (00:00:00), nie jest brany pod uwagę.</para>
        /// </summary>
        private const String SessionTimeoutKey = "fuelsot_session_timeout";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Int32"/></para>
        /// <para>Określa minimalny wynik pomiaru przy tankowaniu w trybie zarządzanym (używany przy określaniu ważności tankowania).</para>
        /// </summary>
        private const String MinManagedDefuelingLKey = "fuelsot_min_managed_defuel";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Int32"/></para>
        /// <para>Określa minimalny wynik pomiaru przy tankowaniu w trybie niezarządzanym (używany przy określaniu ważności tankowania).</para>
        /// </summary>
        private const String MinUnmanagedDefuelingLKey = "fuelsot_min_unmanaged_defuel";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Int32"/></para>
        /// <para>Określa maksymalny wynik pomiaru przy tankowaniu (używany przy określaniu ważności tankowania).</para>
        /// </summary>
        private const String MaxDefuelingLKey = "fuelsot_max_defuel";
        /// <summary>
        /// <para>Rodzaj ustawienia: <see cref="System.Boolean"/></para>
        /// <para>Określa czy obliczany czas DOT jest liczony na podstawie czytnika RFID operatora (FuelerDriverIdSensor).</para>
        /// </summary>
        private const String UseFuelerDriverIdKey = "fuelsot_ufdi";
        #endregion

        public FuelerSotSensor()
        {
            // Defaults apply until DeserializeSettings finds the matching key. Minimum volumes
            // start at 0 and the maximum at 100000.
            MinManagedDefuelingL = 0;
            MinUnmanagedDefuelingL = 0;
            MaxDefuelingL = 100000;
            // Identification must happen within 10 seconds, the TOV is 30 seconds, and a managed
            // session is limited to 1 minute.
            IdentificationTimeout = new TimeSpan(0, 0, 10);
            TimeOutValue = new TimeSpan(0, 0, 30);
            SessionTimeout = new TimeSpan(0, 1, 0);
            // UseTimeOut, DoNotIncludeMovings and UseFuelerDriverId are left at false here as
            // well, the Boolean default.
            IncludeBreaks = false;
        }

        /// <summary>
        /// <para>Zwraca lub ustawia wartość określającą rodzaj czujnika.</para>
        /// <para>Aby zmienić rodzaj czujnika, należy na liście czujników usunąć dotychczasowy czujnik
        /// i utworzyć nowy czujnik żądanego rodzaju.</para>
        /// </summary>
        public override SensorType SensorType
        {
            // The type is fixed for this class. It is changed by replacing the sensor, not by
            // setting a value.
            get { return SensorType.FuelerSot; }
        }
        /// <summary>
        /// Zwraca lub ustawia czujnik <see cref="FuelCountingSensor" />.
        /// </summary>
        public FuelCountingSensor FuelCountingSensor { get; set; }
        /// <summary>
        /// Zwraca lub ustawia czujnik <see cref="FuelerSectSensor" />.
        /// </summary>
        public FuelerSectSensor SectionSensor { get; set; }
        /// <summary>
        /// Zwraca lub ustawia czujnik <see cref="FuelerIdSensor" />.
        /// </summary>
        public FuelerIdSensor RFIDReader { get; set; }
        /// <summary>
        /// Zwraca lub ustawia czy ma być używany czujnik <see cref="FuelerDriverId" />.
        /// </summary>
        public Boolean UseFuelerDriverId { get; set; }
        /// <summary>
        /// Zwraca lub ustawia czujnik <see cref="FuelerDriverIdSensor" />.
        /// </summary>
        public FuelerIdSensor FuelerDriverId { get; set; }
        /// <summary>
        /// Zwraca lub ustawia wartość określającą czy pomiar ma używać przedziału czasu zakończenia
        /// tankowania uzależnionego od określonej wartości przepływu (tzw. Timeout On Value).
        /// </summary>
        public Boolean UseTimeOut { get; set; }
        /// <summary>
        /// Zwraca lub ustawia wartość TOV używaną przy licznikach pomiaru tankowania.
        /// </summary>
        /// <remarks>
        /// <para>Dla każdego pomiaru (licznika) tankowania można określić charakterystyczną dla niego
        /// wartość TOV (<see cref="UseTimeOut" /> = <see cref="System.Boolean.True"/>). Wartość ta,
        /// określana też czasem mianem "czasu martwego", to okres czasowy, po upływie którego przy
        /// bezczynności tankowarki (przepływ wynosi 0) zostanie zakończone wykonywanie pomiaru tankowania
        /// i licznik zostanie zatrzymany - zostanie określona całkowita liczba wartości przepływu
        /// zmierzonego podczas pomiaru. Ułatwia to pomiar tankowarek zatrzymujących przepływ po napełnieniu
        /// zbiornika i uruchamiających go tylko chwilowo po naciśnięciu odpowiedniego przycisku w kabinie.</para>
        /// <para>Wartość we właściwości <see cref="TimeOutValue" /> określa czas, po upływie którego pomiar
        /// (licznik) zostanie zatrzymany przy bezczynności tankowarki.</para>
        /// </remarks>
        public TimeSpan TimeOutValue { get; set; }
        /// <summary>
        /// Zwraca lub ustawia wartość czasu, w ciągu którego musi być wykryty pojazd i rozpoczęte tankowanie,
        /// po przekroczeniu której wszystkie liczniki tankowania zostaną zatrzymane.
        /// </summary>
        /// <remarks>
        /// <para>Ta właściwość określa czas, w ciągu którego musi być wykryty pojazd i rozpoczęte tankowanie,
        /// po przekroczeniu którego wszystkie (w jednej tankowarce) liczniki tankowania zostaną zatrzymane.
        /// Istotne jest, aby określić jego wartość dużą na tyle, aby przy aktywnych tylko jednym pomiarze
        /// (podliczniku) móc przetankować największe pojazdy. Z drugiej strony - ustawienie nadmiernie
        /// dużej wartości tej właściwości spowoduje, że pomiar zostanie wydłużony do tego czasu przy awarii
        /// bądź zerwaniu połączenia.</para>
        /// </remarks>
        public TimeSpan IdentificationTimeout { get; set; }
        /// <summary>
        /// Zwraca lub ustawia czas trwania sesji trybu zarządzanego.
        /// Określa maksymalny czas trwania sesji w trybie zarządzane. Jeśli pusty (00:00:00), nie jest brany pod uwagę.
        /// </summary>
        /// <remarks>
        /// Określa maksymalny czas trwania sesji w trybie zarządzane. Jeśli pusty (00:00:00), nie jest brany pod uwagę.
        /// </remarks>
        public TimeSpan SessionTimeout { get; set; }
        /// <summary>
        /// Zwraca lub ustawia wartość określającą, czy podczas pomiaru czasu tankowania mają być uwzględniane ruchy podczas tankowania.
        /// </summary>
        public Boolean DoNotIncludeMovings { get; set; }
        /// <summary>
        /// Zwraca lub ustawia wartość określającą, czy podczas pomiaru czasu tankowania mają być uwzględniane przerwy w tankowaniu.
        /// </summary>
        public Boolean IncludeBreaks { get; set; }
        /// <summary>
        /// Zwraca lub ustawia minimalny wynik pomiaru przy tankowaniu w trybie zarządzanym (używany przy określaniu ważności tankowania).
        /// </summary>
        public Int32 MinManagedDefuelingL { get; set; }
        /// <summary>
        /// Zwraca lub ustawia minimalny wynik pomiaru przy tankowaniu w trybie niezarządzanym (używany przy określaniu ważności tankowania).
        /// </summary>
        public Int32 MinUnmanagedDefuelingL { get; set; }
        /// <summary>
        /// Zwraca lub ustawia maksymalny wynik pomiaru przy tankowaniu (używany przy określaniu ważności tankowania).
        /// </summary>
        public Int32 MaxDefuelingL { get; set; }
        /// <summary>
        /// Zwraca listę czujników wchodzących w skład czujnika logicznego - w tym przypadku zawiera przypisany do niego <see cref="FuelCountingSensor"/>.
        /// </summary>
        public override Sensor[] LinkedSensors
        {
            get
            {
                // A new array is built on each call and may hold null entries for sensors that are
                // not linked. Its order is the one the setter reads.
                return new Sensor[] { FuelCountingSensor, RFIDReader, SectionSensor, FuelerDriverId };
            }
            set
            {
                // A null array changes nothing. A shorter array assigns only the slots it covers
                // and leaves the remaining linked sensors as they were.
                if (value == null) return;
                // The index order must match the getter: 0 flow counting, 1 vehicle ID, 2 section,
                // 3 operator ID. An element of the wrong type becomes null through "as" and does
                // not throw.
                if (value.Length > 0) FuelCountingSensor = value[0] as FuelCountingSensor;
                if (value.Length > 1) RFIDReader = value[1] as FuelerIdSensor;
                if (value.Length > 2) SectionSensor = value[2] as FuelerSectSensor;
                if (value.Length > 3) FuelerDriverId = value[3] as FuelerIdSensor;
            }
        }
        /// <summary>
        /// Zwraca bieżącą wartość czujnika.
        /// </summary>
        /// <param name="data">Porcja danych pozyskana w procesie komunikacji z urządzeniem zewnętrznym..</param>
        /// <returns>Jeżeli czujnik wykonał wszystkie dostępne mu pomiary, zwraca bieżącą wartość czujnika;
        /// w przeciwnym przypadku zwraca wartość <see langword="null" />.</returns>
        public override double? GetValue(IDeviceData data)
        {
            return null;
        }
        /// <summary>
        /// Zwraca wartość surową czujnika.
        /// </summary>
        /// <param name="data">Porcja danych pozyskana w procesie komunikacji z urządzeniem zewnętrznym.</param>
        /// <returns>Jeżeli czujnik wykonał wszystkie dostępne mu pomiary, zwraca wartość surową czujnika;
        /// w przeciwnym przypadku zwraca wartość <see langword="null" />.</returns>
        /// <remarks>Zwraca zawsze wartość zmierzoną przez czujnik, bez uwzględnienia wartości przeliczenia itp.</remarks>
        public override double? GetRawValue(IDeviceData data)
        {
            return null;
        }

        /// <summary>
        /// Przekształca uzyskaną kolekcję par klucz-wartość na ustawienia czujnika.
        /// </summary>
        /// <param name="data"></param>
        public override void DeserializeSettings(IDictionary<String, String> data)
        {
            // Base settings are applied before the null check, so the base call also receives a
            // null dictionary.
            base.DeserializeSettings(data);
            if (data == null) return;
            // UseTimeOut is the only setting reset when its key is absent: a missing key makes it
            // false, while every other setting keeps its current value. Convert.ToBoolean accepts
            // "True"/"False" in any letter case and throws FormatException for any other text.
            UseTimeOut = data.ContainsKey(UseTimeOutKey) && System.Convert.ToBoolean(data[UseTimeOutKey]);
            // TovKey holds whole seconds and wins over TimeoutKey when both are present, e.g. "45"
            // gives 00:00:45. SerializeSettings writes only TimeoutKey, so a dictionary saved by
            // this class always reloads through the else branch.
            if (data.ContainsKey(TovKey))
            {
                // Convert.ToInt32 throws FormatException for non-numeric text and
                // OverflowException outside the Int32 range, which leaves the settings after this
                // point unloaded.
                Int32 time = System.Convert.ToInt32(data[TovKey]);
                TimeOutValue = TimeSpan.FromSeconds(time);
            }
            else if (data.ContainsKey(TimeoutKey))
            {
                // The string must be in the normalized ISO 8601 form that SerializeSettings writes
                // through ConvertHelper.
                TimeOutValue = ConvertHelper.ParseTimeSpan(data[TimeoutKey], TimeSpanFormat.NormalizedIso8601);
            }
            // Each of these settings changes only when its key is present. Otherwise the
            // constructor default or the previously loaded value stays.
            if (data.ContainsKey(IdentificationTimeoutKey)) IdentificationTimeout = ConvertHelper.ParseTimeSpan(data[IdentificationTimeoutKey], TimeSpanFormat.NormalizedIso8601);
            if (data.ContainsKey(NoMovingsKey)) DoNotIncludeMovings = Convert.ToBoolean(data[NoMovingsKey]);
            if (data.ContainsKey(MinManagedDefuelingLKey)) MinManagedDefuelingL = Convert.ToInt32(data[MinManagedDefuelingLKey]);
            if (data.ContainsKey(MinUnmanagedDefuelingLKey)) MinUnmanagedDefuelingL = Convert.ToInt32(data[MinUnmanagedDefuelingLKey]);
            if (data.ContainsKey(MaxDefuelingLKey)) MaxDefuelingL = Convert.ToInt32(data[MaxDefuelingLKey]);
            // A zero span (00:00:00) means no session limit, as stated for SessionTimeoutKey.
            if (data.ContainsKey(SessionTimeoutKey)) SessionTimeout = ConvertHelper.ParseTimeSpan(data[SessionTimeoutKey], TimeSpanFormat.NormalizedIso8601);
            if (data.ContainsKey(UseFuelerDriverIdKey)) UseFuelerDriverId = Convert.ToBoolean(data[UseFuelerDriverIdKey]);
            if (data.ContainsKey(BreaksKey)) IncludeBreaks = Convert.ToBoolean(data[BreaksKey]);
        }

        public override IDictionary<String, String> SerializeSettings()
        {
            // Entries from the base settings are copied first. The indexer initializers that
            // follow overwrite any key of the same name instead of throwing, as Add would.
            return new Dictionary<String, String>(base.SerializeSettings())
            {
                [UseTimeOutKey] = UseTimeOut.ToString(CultureInfo.InvariantCulture),
                [TimeoutKey] = ConvertHelper.FormatTimeSpan(TimeOutValue, TimeSpanFormat.NormalizedIso8601),
                [IdentificationTimeoutKey] = ConvertHelper.FormatTimeSpan(IdentificationTimeout, TimeSpanFormat.NormalizedIso8601),
                [NoMovingsKey] = DoNotIncludeMovings.ToString(CultureInfo.InvariantCulture),
                [MinManagedDefuelingLKey] = MinManagedDefuelingL.ToString(CultureInfo.InvariantCulture),
                [MinUnmanagedDefuelingLKey] = MinUnmanagedDefuelingL.ToString(CultureInfo.InvariantCulture),
                [MaxDefuelingLKey] = MaxDefuelingL.ToString(CultureInfo.InvariantCulture),
                [SessionTimeoutKey] = ConvertHelper.FormatTimeSpan(SessionTimeout, TimeSpanFormat.NormalizedIso8601),
                [UseFuelerDriverIdKey] = UseFuelerDriverId.ToString(CultureInfo.InvariantCulture),
                [BreaksKey] = IncludeBreaks.ToString(CultureInfo.InvariantCulture)
            };
        }
    }
}
