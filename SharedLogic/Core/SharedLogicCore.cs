// The game's shared logic: the core holding the player's state, the definitions and one instance of each module.
//
// How a command runs: the command processor calls Process(command). Process counts the command
// (State.CommandSerialNumber) and hands it to the rule registered for the command's type. Each module
// registers its rules in its constructor with Register<CommandXxx>(rule) (SharedLogicModule.Register);
// a command without a rule is only counted and logged. The rule changes State through its module and
// raises the module's events the client listens to.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogicBase;
using S;

namespace PestelLib.SharedLogic
{
    public class SharedLogicCore : ISharedLogic
    {
        private readonly Dictionary<Type, Action<object>> _rules = new Dictionary<Type, Action<object>>();

        public event Action<string> OnLogMessage = m => { };

        public SharedLogicCore(SportsmanState state, Definitions defs)
        {
            State = state;
            Defs = defs;
            Context = new SharedLogicContext(this);
        }

        public SportsmanState State { get; private set; }

        public Definitions Defs { get; private set; }

        public SharedLogicContext Context { get; private set; }

        public ConstantSettings ConstantSettings
        {
            get { return Defs.ConstantSettings; }
        }

        // The state as the serializer writes it (UTF-8 JSON).
        public byte[] SerializedState
        {
            get { return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(State)); }
        }

        public int CommandSerialNumber
        {
            get { return State.CommandSerialNumber; }
        }

        public float PlayerPower
        {
            get
            {
                var power = 0f;
                foreach (var card in State.EquippedCards)
                {
                    ItemCardDef def;
                    if (card.Id != null && Defs.ItemCardsById.TryGetValue(card.Id, out def))
                    {
                        power += def.Power;
                    }
                }
                return power;
            }
        }

        public object Process(object command)
        {
            if (command == null)
            {
                return null;
            }
            var wrapped = command as Command;
            if (wrapped != null)
            {
                return Process(wrapped.Unwrap());
            }
            State.CommandSerialNumber++;
            Action<object> rule;
            if (_rules.TryGetValue(command.GetType(), out rule))
            {
                rule(command);
            }
            else
            {
                Log("No rule for " + command.GetType().Name);
            }
            return null;
        }

        public void RegisterCommand<T>(Action<T> rule) where T : class
        {
            _rules[typeof(T)] = c => rule((T) c);
        }

        public void Log(string message)
        {
            OnLogMessage(message);
        }
    }

    public class SharedLogicContext
    {
        public SharedLogicContext(SharedLogicCore core)
        {
            Queries = new QueriesModule(core);
            PlayerIdentity = new PlayerIdentityModule(core);
            MoneyModule = new MoneyModule(core);
            LockerModule = new LockerModule(core);
            TutorialModule = new TutorialModule(core);
            CardEffectsModule = new CardEffectsModule(core);
            ItemCardModule = new ItemCardModule(core);
            CardDropModule = new CardDropModule(core);
            ShopCardsModule = new ShopCardsModule(core);
            StyleModule = new StyleModule(core);
            CampaignModule = new CampaignModule(core);
            QuestModule = new QuestModule(core);
            PvpModule = new PvpModule(core);
            PvpTournament = new PvpTournament(core);
            ClubModule = new ClubModule(core);
            MkTowerModule = new MkTowerModule(core);
            EnergyModule = new EnergyModule(core);
            PlayerStatisticsModule = new PlayerStatisticsModule(core);
            PlayerSkillModule = new PlayerSkillModule(core);
            DailyRewardsModule = new DailyRewardsModule(core);
            PropertyModule = new PropertyModule(core);
            CompensationModule = new CompensationModule(core);
            BannerModule = new BannerModule(core);
            SportsmansPowerCompareModule = new SportsmansPowerCompareModule(core);
            NotificationModule = new NotificationModule(core);
        }

        public QueriesModule Queries { get; private set; }
        public PlayerIdentityModule PlayerIdentity { get; private set; }
        public MoneyModule MoneyModule { get; private set; }
        public LockerModule LockerModule { get; private set; }
        public TutorialModule TutorialModule { get; private set; }
        public CardEffectsModule CardEffectsModule { get; private set; }
        public ItemCardModule ItemCardModule { get; private set; }
        public CardDropModule CardDropModule { get; private set; }
        public ShopCardsModule ShopCardsModule { get; private set; }
        public StyleModule StyleModule { get; private set; }
        public CampaignModule CampaignModule { get; private set; }
        public QuestModule QuestModule { get; private set; }
        public PvpModule PvpModule { get; private set; }
        public PvpTournament PvpTournament { get; private set; }
        public ClubModule ClubModule { get; private set; }
        public MkTowerModule MkTowerModule { get; private set; }
        public EnergyModule EnergyModule { get; private set; }
        public PlayerStatisticsModule PlayerStatisticsModule { get; private set; }
        public PlayerSkillModule PlayerSkillModule { get; private set; }
        public DailyRewardsModule DailyRewardsModule { get; private set; }
        public PropertyModule PropertyModule { get; private set; }
        public CompensationModule CompensationModule { get; private set; }
        public BannerModule BannerModule { get; private set; }
        public SportsmansPowerCompareModule SportsmansPowerCompareModule { get; private set; }
        public NotificationModule NotificationModule { get; private set; }
    }
}
