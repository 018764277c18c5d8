/*
 * Backs an energy pop-up. EnergyScreenContext is the bindable view model: it holds three nested
 * energy contexts and three integer refill costs. EnergyScreen creates it in Start and gives it to
 * the UIRootContext on the same GameObject. Each value lives in a UiData Property or
 * VariableContext that is exposed for binding, with a plain get/set wrapper that reads and writes
 * through it, so setting the wrapper changes what the bound UI reads. The shown code assigns none
 * of the energy contexts, and it sets costs only when it zeroes two of them under debug UI.
 */
using UiData;
using UI.Sources;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using S;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.ClientConfig;
using PestelLib.UI;


namespace Fencing
{
    public class EnergyScreenContext :  Context, IModelReference
    {
        /// <summary>
        /// The nested energy view model starts as null. The PVP and MK variants below follow the
        /// same VariableContext pattern, and nothing shown here assigns any of them.
        /// </summary>
        public readonly VariableContext<EnergyContext> EnergyEzVariableContext = new VariableContext<EnergyContext>(null);
        public EnergyContext Energy
        {
            get
            {
                return EnergyEzVariableContext.Value;
            }

            set
            {
                EnergyEzVariableContext.Value = value;
            }
        }
        public readonly VariableContext<EnergyContext> EnergyPVPEzVariableContext = new VariableContext<EnergyContext>(null);
        public EnergyContext EnergyPVP
        {
            get
            {
                return EnergyPVPEzVariableContext.Value;
            }

            set
            {
                EnergyPVPEzVariableContext.Value = value;
            }
        }
        public readonly VariableContext<EnergyContext> EnergyMKEzVariableContext = new VariableContext<EnergyContext>(null);
        public EnergyContext EnergyMK
        {
            get
            {
                return EnergyMKEzVariableContext.Value;
            }

            set
            {
                EnergyMKEzVariableContext.Value = value;
            }
        }
        /// <summary>
        /// Each cost is stored in a Property so that bindings can observe it. RefillCost reads and
        /// writes through GetValue and SetValue rather than through a backing int.
        /// </summary>
        private readonly Property<int> _privateRefillCostProperty = new Property<int>();
        public Property<int> RefillCostProperty
        {
            get
            {
                return _privateRefillCostProperty;
            }
        }

        public int RefillCost
        {
            get
            {
                return RefillCostProperty.GetValue();
            }

            set
            {
                RefillCostProperty.SetValue(value);
            }
        }

        private readonly Property<int> _privateRefillCostPVPProperty = new Property<int>();
        public Property<int> RefillCostPVPProperty
        {
            get
            {
                return _privateRefillCostPVPProperty;
            }
        }

        public int RefillCostPVP
        {
            get
            {
                return RefillCostPVPProperty.GetValue();
            }

            set
            {
                RefillCostPVPProperty.SetValue(value);
            }
        }

        private readonly Property<int> _privateMkRefillCost = new Property<int>();
        public Property<int> MkRefillCostProperty
        {
            get
            {
                return _privateMkRefillCost;
            }
        }

        public int MkRefillCost
        {
            get
            {
                return MkRefillCostProperty.GetValue();
            }

            set
            {
                MkRefillCostProperty.SetValue(value);
            }
        }

        public object Model { get; private set; }
        /// <summary>
        /// Model is set once here and has a private setter. EnergyScreen passes itself as the
        /// model.
        /// </summary>
        public EnergyScreenContext(object model)
        {
            Model = model;
        }
    } 


    public class EnergyScreen : MonoBehaviour
    {
        [Dependency]
        private PestelLib.SharedLogic.Defs.Definitions _definitions;
        [Dependency]
        private PestelLib.ServerClientUtils.SharedTime _sharedTime;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private CommandProcessor _commandProcessor;
        
        [Dependency]
        private Gui _Gui;
        [Dependency]
        private PestelLib.ClientConfig.Config _config;
        private EnergyScreenContext _viewModel;
        [SerializeField]
        private Animation _warningEnergy;
        [SerializeField]
        private Animation _warningEnergyPVP;
        void Start()
        {
            // Injection has to run first, because the debug check below reads _config, which stays
            // null until BuildUp fills the [Dependency] fields.
            ContainerHolder.Container.BuildUp(this);
            _viewModel = new EnergyScreenContext(this);

            // The view model is attached to the UIRootContext component on this GameObject. If
            // that component is missing, GetComponent returns null and this call throws.
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);

            // With debug UI on, the regular and PVP refill costs are forced to 0, and MkRefillCost
            // keeps its default.
            if (_config.IsDebugUI)
            {
                _viewModel.RefillCost = 0;
                _viewModel.RefillCostPVP = 0;
            }

        }

        [BindableMethod]
        public void Wait()
        {
            // Closes this screen's GameObject through Gui and changes no energy state.
            _Gui.Close(this.gameObject);
        }
   
    }
}
