/*
 * Holds a string whose ToString returns it unchanged, null included.
 */
namespace Scout.Plugins.Core.Sensors.Base {
  public struct CustomDigitalValue {
    public string Value { get; set; }
    public override string ToString() {
      return Value;
    }
  }
}
