// The battle's short message box: a caption and a text with one button that closes it.
namespace Fencing
{
    public static class BBMessageBoxScreen
    {
        public static MessageBoxScreen Show(string caption, string description)
        {
            return MessageBoxScreen.Show(caption, description, "common_yes", null, () => { }, null, () => { });
        }
    }
}
