/*
 * Popup showing the details of one selected card. Show stores the context through the base popup,
 * looks up the card's set definition by GroupId and toggles the set and equipped parts. It then
 * fills the name, power, modifier rows, mastery bonus and set slots. Opening a card flagged as new
 * sends a command that clears the flag and also clears it on the context. BaseInitialize passes
 * the canvas raycaster through to the click-catching child.
 */
using System.Globalization;
using System.Linq;
using Fencing.UI.Cards;
using PestelLib.Localization;
using PestelLib.SharedLogicClient;
using S;
using UnityEngine;
using UnityDI;

namespace Fencing.Popups
{
    public class DetailedCardInfoPopup : Popup<Fencing.UI.Cards.SelectedCardContext>
    {
        private const float PercentBonusCoefficient = 100;
        /// <summary>
        /// Threshold for a modifier to count as present; a value of 0.05 or less hides its row.
        /// </summary>
        private const float FloatComparison = 0.05f;
        
        [SerializeField] private SetSlotsStack _slotsStack;
        
        [Header("Parts:")]
        [SerializeField] private GameObject _schoolPart;
        [SerializeField] private GameObject _setPart;
        [SerializeField] private GameObject _masteryPart;
        
        [Header("Texts:")]
        [SerializeField] private InfoRow _cardNameInfo;
        
        [Header("Infos")]
        [SerializeField] private InfoRow _powerInfo;
        [SerializeField] private InfoRow _protectionInfo;
        [SerializeField] private InfoRow _attackInfo;
        [SerializeField] private InfoRow _energyInfo;
        [SerializeField] private InfoRow _masteryBonusInfo;
        
        [Space]
        [SerializeField] private GameObject _equipLine;
        
        [Header("Colors:")]
        [SerializeField] private Color _disableColor = Color.gray;
        [SerializeField] private Color _bonusColor = Color.yellow;
        
        [Header("Raycasting:")]
        [SerializeField] private ClickRaycastPopup _clickRaycastPopup;

        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogic;
        
        [Dependency]
        private LocalizationData _localization;
        
        [Dependency]
        private CommandProcessor _commandProcessor;

        private PestelLib.SharedLogic.Defs.ItemCardGroupDef _cardSet;
        private bool _hasSet;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void BaseInitialize(CanvasRaycaster canvasRaycaster)
        {
            _clickRaycastPopup.BaseInitialize(canvasRaycaster);
        }

        /// <summary>
        /// Order matters. GetCardSet must run before ApplyWindowStyle, which derives _hasSet from
        /// _cardSet, and both must run before FillCardContextData reads them.
        /// </summary>
        public override void Show(SelectedCardContext cardContext)
        {
            base.Show(cardContext);
            GetCardSet();
            ApplyWindowStyle();
            FillCardContextData();
        }

        private void GetCardSet()
        {
            // A GroupId that matches no group leaves _cardSet null, which means the card belongs
            // to no set.
            _cardSet =  _sharedLogic.Defs.ItemCardGroups
                .FirstOrDefault(def => def.Id.Equals(Context.GroupId));
        }

        private void ApplyWindowStyle()
        {
            _hasSet = !ReferenceEquals(_cardSet, null);
            _setPart.gameObject.SetActive(_hasSet);
            _equipLine.SetActive(Context.IsEquipped);
        }

        private void FillCardContextData()
        {
            _cardNameInfo.Text = _localization.Get(Context.Name);
            // Invariant culture keeps the number format independent of the device locale.
            _powerInfo.Text = Context.CardPower.ToString(CultureInfo.InvariantCulture);
            
            ApplyModifiers();
            ApplyMasteryBonus();

            if (_hasSet) _slotsStack.ApplySetSlots(_cardSet);

            // Sends the command that marks the card as not new, and clears the context's flag too,
            // so later reads of this context see it as not new.
            if (Context.IsNew)
            {
                _commandProcessor.ExecuteCommand(new CommandSetCardAsNotNew() { cardId =  Context.CardId });
                Context.IsNew = false;   
            }
        }

        private void ApplyModifiers()
        {
            // Each row is hidden when its value is at or below the threshold, but its text is set
            // either way.
            _protectionInfo.gameObject.SetActive(Context.Protection > FloatComparison);
            _protectionInfo.Text = Context.Protection.ToString(CultureInfo.InvariantCulture);
            
            _attackInfo.gameObject.SetActive(Context.Attack > FloatComparison);
            _attackInfo.Text = Context.Attack.ToString(CultureInfo.InvariantCulture);
            
            _energyInfo.gameObject.SetActive(Context.Energy > FloatComparison);
            _energyInfo.Text = Context.Energy.ToString(CultureInfo.InvariantCulture);
        }

        private void ApplyMasteryBonus()
        {
            // The whole mastery part is hidden for a bonus of zero or less; the text and colour
            // are set only for a positive bonus.
            int masteryBonus = Context.MasteryBonus;
            bool hasMastery = masteryBonus > 0;
            
            _masteryPart.SetActive(hasMastery);
            if(!hasMastery) return;

            _masteryBonusInfo.Text = masteryBonus.ToString();
            _masteryBonusInfo.ApplyColor(_bonusColor);
        }
    }
}
