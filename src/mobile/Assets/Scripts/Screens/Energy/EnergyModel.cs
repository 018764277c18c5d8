/*
 * Holds the energy screen's display state as typed UiData properties and contains no logic of its
 * own. The text values are the description, the type and the two refill timers. The integer values
 * are the amount, the maximum, the ad reward and the refill cost, and the flags are full energy,
 * ad restore and no energy. Each value lives in a Property object exposed alongside a plain C#
 * wrapper that forwards to GetValue and SetValue, so code using the wrapper and anything bound to
 * the Property share one stored value.
 */
using PestelLib.SharedLogicClient;
using S;
using UnityEngine;
using UiData;
using UnityDI;

namespace Fencing
{
    public class EnergyContext : UiData.Context, UiData.IModelReference
    {
        public Property<string> DescriptionProperty { get; } = new Property<string>();

        public string Description
        {
            get { return DescriptionProperty.GetValue();}
            set { DescriptionProperty.SetValue(value);}
        }

        public Property<string> TypeStringProperty { get; } = new Property<string>();
        public string TypeString
        {
            get { return TypeStringProperty.GetValue();}
            set { TypeStringProperty.SetValue(value);}
        }
        
        /// <summary>
        /// Amount and Maximum are set independently; nothing here keeps Amount within Maximum or
        /// ties IsFullEnergy or IsNoAnyEnergy to them.
        /// </summary>
        public Property<int> AmountProperty { get; } = new Property<int>();

        public int Amount
        {
            get { return AmountProperty.GetValue();}
            set { AmountProperty.SetValue(value);}
        }
        
        public Property<int> MaximumProperty { get; } = new Property<int>();

        public int Maximum
        {
            get { return MaximumProperty.GetValue();}
            set { MaximumProperty.SetValue(value);}
        }
        
        public Property<string> TimeToRefillProperty { get; } = new Property<string>();

        public string TimeToRefill
        {
            get { return TimeToRefillProperty.GetValue();}
            set { TimeToRefillProperty.SetValue(value);}
        }
        
        public Property<string> TimeToAdRefillProperty { get; } = new Property<string>();

        public string TimeToAdRefill
        {
            get { return TimeToAdRefillProperty.GetValue();}
            set { TimeToAdRefillProperty.SetValue(value);}
        }
        
        public Property<bool> IsFullEnergyProperty { get; } = new Property<bool>();

        public bool IsFullEnergy
        {
            get { return IsFullEnergyProperty.GetValue();}
            set { IsFullEnergyProperty.SetValue(value);}
        }
        
        public Property<bool> IsAdCooldownEndProperty { get; } = new Property<bool>();

        /// <summary>
        /// IsAdRestore reads and writes IsAdCooldownEndProperty, so bindings must target that
        /// property name to follow this flag.
        /// </summary>
        public bool IsAdRestore
        {
            get { return IsAdCooldownEndProperty.GetValue();}
            set { IsAdCooldownEndProperty.SetValue(value);}
        }
        
        public Property<bool> IsNoAnyEnergyProperty { get; } = new Property<bool>();

        public bool IsNoAnyEnergy
        {
            get { return IsNoAnyEnergyProperty.GetValue();}
            set { IsNoAnyEnergyProperty.SetValue(value);}
        }
        
        public Property<int> EnergyForAdProperty { get; } = new Property<int>();

        public int EnergyForAd
        {
            get { return EnergyForAdProperty.GetValue();}
            set { EnergyForAdProperty.SetValue(value);}
        }
        
        public Property<int> RefillCostProperty { get; } = new Property<int>();

        public int RefillCost
        {
            get { return RefillCostProperty.GetValue();}
            set { RefillCostProperty.SetValue(value);}
        }
        /// <summary>
        /// Model has a public setter and no constructor assigns it, so it stays null until the
        /// owner of this context sets it; it satisfies UiData.IModelReference.
        /// </summary>
        public object Model { get; set; }
    }
}
