/*
 * WPF value converter that replaces the platform newline with the StringTable.YLPM1s0aCa(302) text
 * when converting to the target, and turns it back into newlines when converting back to the
 * source.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace Scout.Manager
{
  public class StringNewLineValueConverter : IValueConverter
  {
    static StringNewLineValueConverter()
    {
      // Both strings are computed once per type and shared by every converter instance.
      cLine = System.Environment.NewLine;
      wLine = StringTable.YLPM1s0aCa(302);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Any failure returns null instead of throwing. This includes a null value, or a targetType
      // that Convert.ChangeType cannot produce from a string.
      try
      {
        string changedValue = value.ToString();

        changedValue = EncodeNewLines(changedValue);
        
        return System.Convert.ChangeType(changedValue, targetType);
      }
      catch
      {
        return null;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        string changedValue = value.ToString();

        changedValue = DecodeNewLines(changedValue);

        return System.Convert.ChangeType(changedValue, targetType);
      }
      catch
      {
        return null;
      }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string EncodeNewLines(string value)
    {
      return value.Replace(cLine, wLine);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string DecodeNewLines(string value)
    {
      return value.Replace(wLine, cLine);
    }

    static readonly string cLine;
    static readonly string wLine;
  }
}
