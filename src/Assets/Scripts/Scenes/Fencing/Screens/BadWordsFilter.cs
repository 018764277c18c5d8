// Rejects player names holding an obscene word (letters only, any case, any place in the name).
using System.Text;

namespace Fencing
{
    public static class BadWordsFilter
    {
        private static readonly string[] BadWords =
        {
            "fuck", "shit", "cunt", "bitch", "asshole", "bastard", "whore", "slut", "dick", "pussy",
            "хуй", "хуе", "хуя", "пизд", "ебан", "ебат", "ёбан", "бляд", "блят", "сука", "мудак", "залуп"
        };

        public static bool IsBadWord(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            var letters = new StringBuilder(text.Length);
            foreach (char c in text.ToLowerInvariant())
            {
                if (char.IsLetter(c))
                {
                    letters.Append(c);
                }
            }

            string normalized = letters.ToString();
            foreach (string word in BadWords)
            {
                if (normalized.Contains(word))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
