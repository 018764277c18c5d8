/*
 * Orders selected cards through SelectedCardContext.CompareTo, and a null first card compares as
 * equal.
 */
using System.Collections.Generic;

namespace Fencing.UI.Cards
{
    public class SelectedCardContextComparer : IComparer<SelectedCardContext>
    {
        public int Compare(SelectedCardContext card1, SelectedCardContext card2)
        {
            return card1?.CompareTo(card2) ?? 0;
        }
    }
}
