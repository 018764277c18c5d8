/*
 * Converts a positive int to Roman numerals by repeatedly taking the largest value that still
 * fits: 1994 becomes M, CM, XC, IV, giving MCMXCIV. Zero or a negative number gives an empty
 * string.
 */
using System;

namespace Fencing
{
    public static class RomanNumberConvertor
    {
        public static string ToRoman(this int number)
        {
            // Below this limit, values above 3999 are written with repeated M letters.
            if (number > 3999999)
                throw new Exception("Very large number to convert!");

            if (number < 1)
                return string.Empty;

            string roman = string.Empty;
            string[] letters = {"M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I"};
            int[] decimals = {1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1};

            for (int i = 0; i < letters.Length; i++)
            {
                while (number >= decimals[i])
                {
                    roman += letters[i];
                    number -= decimals[i];
                }
            }

            return roman;
        }
    }
}
