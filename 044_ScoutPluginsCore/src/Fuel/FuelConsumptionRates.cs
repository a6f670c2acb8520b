using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Fuel
{
    /// <summary>
    /// Eight rates of one vehicle; Serialize and Deserialize keep them as one colon-separated text
    /// record, while the DataContract attributes cover data contract serialization.
    /// </summary>
    [DataContract]
    public class FuelConsumptionRates
    {
        public FuelConsumptionRates()
        {

        }

        /// <summary>
        /// With EmitDefaultValue false a rate of zero is left out of the serialized contract and
        /// reads back as zero.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double SummerMoveLitersPer100Km { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double SummerIdleLitersPerHour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double SummerActiveWorkLitersPerHour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double SummerAdditionalLitersPerHour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double WinterMoveLitersPer100Km { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double WinterIdleLitersPerHour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double WinterActiveWorkLitersPerHour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double WinterAdditionalLitersPerHour { get; set; }

        /// <summary>
        /// Field order is additional, idle, move, active work, summer first then winter;
        /// Deserialize reads the same positions, so both must change together.
        /// </summary>
        public string Serialize()
        {
            // Each double is appended with the current culture, so the decimal separator in the
            // text follows the machine that wrote it, e.g. "1.5:0:12:3:2:0:14:3.5".
            var normalRates = new StringBuilder();

            normalRates.Append(SummerAdditionalLitersPerHour);
            normalRates.Append(":");
            normalRates.Append(SummerIdleLitersPerHour);
            normalRates.Append(":");
            normalRates.Append(SummerMoveLitersPer100Km);
            normalRates.Append(":");
            normalRates.Append(SummerActiveWorkLitersPerHour);
            normalRates.Append(":");
            normalRates.Append(WinterAdditionalLitersPerHour);
            normalRates.Append(":");
            normalRates.Append(WinterIdleLitersPerHour);
            normalRates.Append(":");
            normalRates.Append(WinterMoveLitersPer100Km);
            normalRates.Append(":");
            normalRates.Append(WinterActiveWorkLitersPerHour);

            return normalRates.ToString();
        }

        /// <summary>
        /// Fields missing from the end of the record keep their current values, so a short record
        /// only overwrites its leading rates.
        /// </summary>
        public void Deserialize(string data)
        {
            // A null record leaves every rate unchanged.
            if (data == null)
            {
                return;
            }

            // Both '.' and ',' are turned into the current culture's separator, so a record
            // written under either culture parses under this one.
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            data = data.Replace(".", separator);
            data = data.Replace(",", separator);

            // The colon is the field separator, so it must never be the decimal separator.
            string[] rates = data.Split(':');

            if (rates.Length > 0)
            {
                SummerAdditionalLitersPerHour = ConvertHelper.ParseToDouble(rates[0]);
            }

            if (rates.Length > 1)
            {
                SummerIdleLitersPerHour = ConvertHelper.ParseToDouble(rates[1]);
            }

            if (rates.Length > 2)
            {
                SummerMoveLitersPer100Km = ConvertHelper.ParseToDouble(rates[2]);
            }

            if (rates.Length > 3)
            {
                SummerActiveWorkLitersPerHour = ConvertHelper.ParseToDouble(rates[3]);
            }

            if (rates.Length > 4)
            {
                WinterAdditionalLitersPerHour = ConvertHelper.ParseToDouble(rates[4]);
            }

            if (rates.Length > 5)
            {
                WinterIdleLitersPerHour = ConvertHelper.ParseToDouble(rates[5]);
            }

            if (rates.Length > 6)
            {
                WinterMoveLitersPer100Km = ConvertHelper.ParseToDouble(rates[6]);
            }

            if (rates.Length > 7)
            {
                WinterActiveWorkLitersPerHour = ConvertHelper.ParseToDouble(rates[7]);
            }
        }

        public void SetDefaults()
        {
        }
    }
}
