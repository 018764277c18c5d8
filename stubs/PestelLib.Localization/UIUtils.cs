// Stand-in for the maker's framework (UIUtils): localizes a text format (a localization key; a format that is no key stays as it is).
namespace PestelLib.Localization
{
    public static class UIUtils
    {
        public static string LocalizeFormat(string format, LocalizationData localization)
        {
            return localization == null ? format : localization.Get(format);
        }
    }
}
