/*
 * Fueler ID sensor on the digital wrapper that reverses the order of its reading's two-character
 * groups before passing it to the base display text.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId
{
    using System.Text;

    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class FuelerIdSensor : DigitalWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.FuelerId;
            }
        }

        public override string GetDisplayText(ScoutString? str)
        {
            if (str == null || str.Value.Value.Length == 0)
                return base.GetDisplayText(str);

            string st = str.Value.Value;
            // An odd length gets a leading zero, so every group has two characters.
            if (st.Length %2 != 0)
                st = "0" + st;
            StringBuilder sb = new StringBuilder();
            // Walks the pairs from the end, so 1A2B3 becomes 01A2B3 and then B3A201.
            for (int i = st.Length - 1; i > 0; i -= 2)
            {
                sb.Append(st[i - 1]);
                sb.Append(st[i]);
            }
                return base.GetDisplayText((ScoutString)sb.ToString());
        }
    }
}
