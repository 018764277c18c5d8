/*
 * Items-source binding that rebuilds the reward cards whenever a bound boolean turns true, then
 * queues a reveal sequence for each card. The sequence hides the card, widens a spacer, shows the
 * card, can play an upgrade overlay, advances the upgrade sliders, sets the card's flags and
 * deselects it. A bound float drives the queue's time scale, and selection changes are ignored
 * until the queue finishes. The static utilities carry out the per-card steps.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fencing.ActionQueue;
using NData;
using UiData;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Fencing
{
    public class UIRewardCardsSourceBinding : UIItemsSourceBinding
    {
        /// <summary>
        /// Path of the boolean that starts a reveal. The last queued action sets it back to false.
        /// </summary>
        [SerializeField] 
        private string _animatedPath;

        /// <summary>
        /// Path of the float that is forwarded to the queue as its time scale.
        /// </summary>
        [SerializeField] 
        private string _timeScalePath;
        
        [SerializeField]
        private UICollectionItemInboardKeeper _uiCollectionItemInboardKeeper;

        /// <summary>
        /// Base duration for a full slider sweep. Each AdvanceSlider multiplies it by the ratio
        /// distance that its upgrade covers.
        /// </summary>
        [SerializeField] private float _sliderDuration = 0.5f;
        [Dependency] 
        private DelayedInvokingSystem _delayedInvokingSystem;

        /// <summary>
        /// One queue is shared by all cards and is cleared at the start of each reveal.
        /// </summary>
        private ActionServiceQueue _actionServiceQueue;

        /// <summary>
        /// One expander, created in Awake, is reused by every card in turn.
        /// </summary>
        private RectTransform _expander;

        private UiData.Property<bool> _animatedProperty;
        private UiData.Property<float> _timeScaleProperty;

        public override IList<string> ReferencedPaths
        {
            get
            {
                // Appends both paths to the base list, so they are reported as paths this binding
                // references.
                var referencePaths = base.ReferencedPaths;

                referencePaths.Add(_animatedPath);
                referencePaths.Add(_timeScalePath);

                return referencePaths;
            }
        }

        private RectTransform CreateExpander()
        {
            // Builds the spacer as an inactive object made fully transparent by a CanvasGroup with
            // alpha 0, carrying a LayoutElement and an Image.
            var go = new GameObject();

            var groupe = go.AddComponent<CanvasGroup>();
            groupe.alpha = 0;

            go.SetActive(false);
            go.AddComponent<LayoutElement>();
            go.AddComponent<Image>();

            return go.GetComponent<RectTransform>();
        }


        private void AnimatedPropertyOnOnChange()
        {
            // Only true starts a reveal. When the final queued action sets the value to false,
            // this handler runs again and does nothing.
            if (_animatedProperty.GetValue())
            {
                PlayShowAnimation();
            }
        }

        private RewardCardAnimationEntity InitAminationEntity(GameObject rewardCardRoot, Context context)
        {
            // The root must carry a LayoutElement and a RewardCardView. It is taken out of layout
            // at once, and PostShowCard puts it back.
            LayoutElement layoutElement = rewardCardRoot.GetComponent<LayoutElement>();
            RewardCardView rewardCardView = rewardCardRoot.GetComponent<RewardCardView>();
            rewardCardView.Initialize();

            layoutElement.ignoreLayout = true;

            // The cast uses as, so a context that is not a RewardCardContext yields a null
            // RewardCardContext.
            return new RewardCardAnimationEntity(context as RewardCardContext, rewardCardRoot, rewardCardView,
                layoutElement);
        }

        private void PlayShowAnimation()
        {
            // Pending steps and existing items are cleared, so a second trigger restarts the whole
            // reveal.
            _actionServiceQueue.Clear();

            OnItemsClear();

            for (int i = 0; i < _collection.ItemsCount; i++)
            {
                Context context = _collection.GetBaseItem(i);

                GameObject rewardCardRoot = SetContextOnPosition(i, context);

                // animEnty is declared inside the loop, so each queued lambda captures its own
                // card rather than the last one.
                RewardCardAnimationEntity animEnty = InitAminationEntity(rewardCardRoot, context);

                // Stats start at the first upgrade's quantity, and each AdvanceSlider completion
                // then writes the value that follows its upgrade.
                if (animEnty.RewardCardContext.CardModel.Upgrades.Count > 0)
                {
                    animEnty.RewardCardContext.CardModel.ViewModel.MainCard.CardModel.SetEquivalentStats(
                        animEnty.RewardCardContext.CardModel.Upgrades[0].UpgradedQuantity);
                }
                _actionServiceQueue.Add(() => animEnty.InitRewardCard());

                _actionServiceQueue.Add(() => animEnty.Select());

                // Two frame-waiting steps follow. The first moves the root far off-screen and
                // activates the main card, and the second hides it and returns the root to the
                // origin. Each hands the continuation to ExecutInNextFrame.
                _actionServiceQueue.Add(new CustomActionWithWait((action) =>
                {
                    GameObject rewardCardCopy = animEnty.RewardCardRoot;
                    animEnty.LayoutElement.ignoreLayout = true;
                    rewardCardCopy.transform.position = new Vector3(float.MaxValue, float.MaxValue,
                        float.MaxValue);
                    animEnty.RewardCardView.MainCard.gameObject.SetActive(true);

                    _delayedInvokingSystem.ExecutInNextFrame(action);
                }));

                _actionServiceQueue.Add(new CustomActionWithWait((action) =>
                {
                    GameObject rewardCardCopy = animEnty.RewardCardRoot;
                    animEnty.RewardCardView.MainCard.gameObject.SetActive(false);
                    rewardCardCopy.transform.localPosition = Vector3.zero;

                    _delayedInvokingSystem.ExecutInNextFrame(action);
                }));

                // Widen the spacer, place the card at the spacer's position, then snap the view to
                // the card.
                _actionServiceQueue.Add(new Expand(animEnty, _expander));

                _actionServiceQueue.Add(() => animEnty.AfterExpand(_expander));

                _actionServiceQueue.Add(() => _uiCollectionItemInboardKeeper.SnapTo(animEnty.RewardCardRoot));

                // An owned card that is new gets IsPlayNew before it is shown. An owned card that
                // is not new plays the upgrade overlay afterwards.
                if (animEnty.RewardCardContext.CardModel.OwnedItemCard != null && animEnty.RewardCardContext.CardModel.IsNew)
                {
                    _actionServiceQueue.Add(() => animEnty.RewardCardContext.IsPlayNew = true);
                }

                _actionServiceQueue.Add(new ShowCard(animEnty));

                _actionServiceQueue.Add(() => animEnty.PostShowCard(_expander));

                if (animEnty.RewardCardContext.CardModel.OwnedItemCard != null && !animEnty.RewardCardContext.CardModel.IsNew)
                {
                    _actionServiceQueue.Add(new PlayOverlayCards(animEnty));

                    _actionServiceQueue.Add(() => animEnty.PostOverlayCards());

                    _actionServiceQueue.Add(() => animEnty.RewardCardContext.IsPlayUpgrade = true);
                }


                // The counter text is hidden with alpha 0 while the sliders advance, and it is
                // restored with alpha 1 afterwards.
                _actionServiceQueue.Add(() =>
                {
                    Color counterTextColor = animEnty.RewardCardView.MainCardView.CounterText.color;
                    counterTextColor.a = 0;
                    animEnty.RewardCardView.MainCardView.CounterText.color = counterTextColor;
                });

                _actionServiceQueue.Add(() => animEnty.RewardCardContext.ShowProgress = !animEnty.RewardCardContext.CardModel.IsNew);

                if (!animEnty.RewardCardContext.CardModel.IsNew)
                {
                    for (int j = 0; j < animEnty.RewardCardContext.CardModel.Upgrades.Count; j++)
                    {
                        if (j == 0)
                        {
                            // Computed at queue time from the first upgrade, for example 3 of 10
                            // gives 0.3. One AdvanceSlider is then queued for each upgrade, in
                            // order.
                            float startingRatio = (float)animEnty.RewardCardContext.CardModel.Upgrades[j].StartingCurrent / animEnty.RewardCardContext.CardModel.Upgrades[j].StartingTarget;
                            _actionServiceQueue.Add(() => animEnty.RewardCardContext.MainCard.UpgradeRatio = startingRatio);
                        }
                        _actionServiceQueue.Add(new AdvanceSlider(animEnty, animEnty.RewardCardContext.CardModel.Upgrades[j], _sliderDuration));
                    }
                }

                _actionServiceQueue.Add(() =>
                {
                    Color counterTextColor = animEnty.RewardCardView.MainCardView.CounterText.color;
                    counterTextColor.a = 1;
                    animEnty.RewardCardView.MainCardView.CounterText.color = counterTextColor;
                });

                _actionServiceQueue.Add(() => animEnty.RewardCardContext.CardModel.ViewModel.MainCard.IsNew =
                    animEnty.RewardCardContext.CardModel.IsNew);

                _actionServiceQueue.Add(() => animEnty.RewardCardContext.CardModel.ViewModel.MainCard.IsUpgraded =
                    animEnty.RewardCardContext.CardModel.IsUpgraded);

                // Progress is recomputed from the main card's flags, which the two previous steps
                // have just set.
                _actionServiceQueue.Add(() => animEnty.RewardCardContext.ShowProgress = !animEnty.RewardCardContext.MainCard.IsNew && !animEnty.RewardCardContext.MainCard.IsUpgraded);

                // Hold time is 0.9 s for an owned card that is not new and 1.2 s for an owned new
                // card. Cards with no OwnedItemCard get no hold.
                if (!animEnty.RewardCardContext.CardModel.IsNew && animEnty.RewardCardContext.CardModel.OwnedItemCard != null)
                {
                    _actionServiceQueue.Add(new CustomActionWithDelay(() => { }, 0.9f));
                }
                else if (animEnty.RewardCardContext.CardModel.OwnedItemCard != null)
                {
                    _actionServiceQueue.Add(new CustomActionWithDelay(() => { }, 1.2f));
                }

                // Every card except the last is deselected, so the last card stays selected after
                // the reveal.
                if (i != _collection.LastIndex)
                {
                    _actionServiceQueue.Add(() => animEnty.Deselect());
                }


                _actionServiceQueue.Add(() => animEnty.PostAnimated(_expander));
            }

            // Queued once, after all the cards, and it ends the reveal.
            _actionServiceQueue.Add(new CustomAction(() => _animatedProperty.SetValue(false)));
        }

        private void TimeScalePropertyOnOnChange()
        {
            // Each change is pushed straight into the queue, which covers steps that are already
            // running.
            _actionServiceQueue.TimeScale = _timeScaleProperty.GetValue();
        }


        protected override void Bind()
        {
            base.Bind();

            // If there is no context for the animated path, neither property is bound.
            UiData.UIDataContext context = GetContext(_animatedPath);
            if (context == null)
            {
                return;
            }

            _animatedProperty = context.FindProperty<bool>(_animatedPath, this);
            if (_animatedProperty != null)
            {
                // Both subscriptions are removed again in Unbind.
                _animatedProperty.OnChange += AnimatedPropertyOnOnChange;
            }

            context = GetContext(_timeScalePath);
            _timeScaleProperty = context.FindProperty<float>(_timeScalePath, this);
            if (_timeScaleProperty != null)
            {
                _timeScaleProperty.OnChange += TimeScalePropertyOnOnChange;
            }
        }

        protected override void OnItemsClear()
        {
            // The expander is detached and hidden before the base clears the items.
            if (_expander != null)
            {
                _expander.SetParent(null);
                _expander.gameObject.SetActive(false);
            }

            base.OnItemsClear();
        }


        public override void OnSelectionChange(GameObject selectedObject)
        {
            // User selection is ignored while the reveal queue is still running.
            if (_actionServiceQueue.Finished)
            {
                base.OnSelectionChange(selectedObject);
            }
        }

        protected override void OnCollectionSelectionChange()
        {
            if (_actionServiceQueue.Finished)
            {
                base.OnCollectionSelectionChange();
            }
        }

        void OnEnable()
        {
        }

        protected override void Unbind()
        {
            base.Unbind();

            if (_animatedProperty != null)
            {
                _animatedProperty.OnChange -= AnimatedPropertyOnOnChange;
            }
            _animatedProperty = null;

            if (_timeScaleProperty != null)
            {
                _timeScaleProperty.OnChange -= TimeScalePropertyOnOnChange;
            }
            _timeScaleProperty = null;
        }

        public override void Awake()
        {
            // Dependencies are injected before base.Awake, and only then are the expander and
            // queue created.
            ContainerHolder.Container.BuildUp(this);

            base.Awake();
            _expander = CreateExpander();
            _actionServiceQueue = new ActionServiceQueue();
        }
    }

    public static class UIRewardCardsSourceBindingUtils
    {
        /// <summary>
        /// Both card faces are hidden, the root is activated and it is kept out of layout.
        /// </summary>
        public static void InitRewardCard(this RewardCardAnimationEntity target)
        {
            target.RewardCardView.MainCard.gameObject.SetActive(false);
            target.RewardCardView.UpgradeCard.gameObject.SetActive(false);
            target.RewardCardRoot.SetActive(true);
            target.LayoutElement.ignoreLayout = true;
        }

        /// <summary>
        /// Expand reparented the expander under the card root's parent, so copying its local
        /// position places the card over it.
        /// </summary>
        public static void AfterExpand(this RewardCardAnimationEntity target, RectTransform expander)
        {
            target.RewardCardRoot.transform.localPosition = expander.localPosition;
        }

        /// <summary>
        /// Plays a card's Animator from the start and calls onComplete once, on that object's next
        /// end-of-animation event.
        /// </summary>
        public static void PlatAnimation(RectTransform target, Action onComplete)
        {
            target.gameObject.GetComponent<Animator>().speed = 1;

            EndAnimationNotificator endAnimNotificator = target.gameObject.GetComponent<EndAnimationNotificator>();
            // The action is declared before it is assigned, so the lambda can refer to itself and
            // unsubscribe after its first call.
            Action onCompleteAction = null;
            // Subscribing between deactivation and reactivation means that, with default Animator
            // settings, the handler is attached before the animation restarts.
            target.gameObject.SetActive(false);
            onCompleteAction = () =>
            {
                endAnimNotificator.EventComplete -= onCompleteAction;
                onComplete();
            };

            endAnimNotificator.EventComplete += onCompleteAction;

            target.gameObject.SetActive(true);
        }

        public static void PostAnimated(this RewardCardAnimationEntity target, RectTransform expander)
        {
        }

        /// <summary>
        /// Stops and hides the upgrade overlay once it has played.
        /// </summary>
        public static void PostOverlayCards(this RewardCardAnimationEntity target)
        {
            target.RewardCardView.UpgradeCard.gameObject.GetComponent<Animator>().enabled = false;
            target.RewardCardView.UpgradeCard.gameObject.SetActive(false);
        }

        public static void Select(this RewardCardAnimationEntity target)
        {
            target.RewardCardContext.Selected = true;
        }

        public static void Deselect(this RewardCardAnimationEntity target)
        {
            target.RewardCardContext.Selected = false;
        }

        /// <summary>
        /// Freezes the main card's animation at the origin, returns the card to layout, retires the
        /// spacer, and marks the card as selected and animated.
        /// </summary>
        public static void PostShowCard(this RewardCardAnimationEntity target, RectTransform expander)
        {
            target.RewardCardView.MainCard.gameObject.GetComponent<Animator>().enabled = false;
            target.RewardCardView.MainCard.gameObject.transform.localPosition = Vector3.zero;
            target.LayoutElement.ignoreLayout = false;
            expander.gameObject.SetActive(false);
            expander.SetParent(null);
            target.RewardCardContext.Selected = true;
            target.RewardCardContext.Animated = true;
        }
    }
}
