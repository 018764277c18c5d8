/*
 * Immutable holder that pairs a card's root and item transforms and its layout element with its UI
 * card model and shared-logic card. All values are fixed at construction and exposed through
 * get-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class AnimCardEntity
    {
        public AnimCardEntity(RectTransform root, RectTransform item, LayoutElement layoutElement, Fencing.UI.Cards.CardModel cardModel, PestelLib.SharedLogic.Entity.Card card)
        {
            Root = root;
            Item = item;
            LayoutElement = layoutElement;
            CardModel = cardModel;
            Card = card;
        }

        public RectTransform Root { get; }

        public RectTransform Item { get; }

        public LayoutElement LayoutElement { get; }

        public Fencing.UI.Cards.CardModel CardModel { get; }

        public PestelLib.SharedLogic.Entity.Card Card { get; }
    }
}
