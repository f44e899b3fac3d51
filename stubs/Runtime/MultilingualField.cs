// Stand-in for the VALRELIO platform's metadata model (VALRELIO.Runtime.Metadata.Model): a field with one value.
using System.Globalization;

namespace VALRELIO.Runtime.Metadata.Model
{
    public interface IMultilingualField
    {
        string GetValue(CultureInfo culture);
    }

    public class MultilingualField : IMultilingualField
    {
        private readonly string _value;

        public MultilingualField(string value)
        {
            _value = value;
        }

        public string GetValue(CultureInfo culture)
        {
            return _value;
        }
    }
}
