/*
 * Immutable bundle of one reward card's data context, root object, view and layout element. It is
 * built once per card and passed to each queued animation step for that card.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class RewardCardAnimationEntity
    {
        public RewardCardAnimationEntity(RewardCardContext rewardCardContext, GameObject rewardCardRoot, RewardCardView rewardCardView, LayoutElement layoutElement)
        {
            RewardCardContext = rewardCardContext;
            RewardCardRoot = rewardCardRoot;
            RewardCardView = rewardCardView;
            LayoutElement = layoutElement;
        }

        public RewardCardContext RewardCardContext { get; }

        public GameObject RewardCardRoot { get; }

        public RewardCardView RewardCardView { get; }

        public LayoutElement LayoutElement { get; }
    }
}
