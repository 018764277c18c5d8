/*
 * Holds the view state of a lock indicator that LockerModel fills. The values are whether the item
 * is locked, a second locked-buy flag, the level requirement and whether it applies, and the
 * message to show. Each value is stored in a UiData Property with a plain wrapper over GetValue
 * and SetValue.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.Localization;
using PestelLib.SharedLogicClient;
using S;
using UnityEngine;
using UiData;
using UnityDI;

namespace Fencing
{
    public class LockerContext : UiData.Context, UiData.IModelReference
    {
        private readonly Property<bool> _privateLockedProperty = new Property<bool>();

        public bool Locked
        {
            get { return LockedProperty.GetValue(); }
            set { LockedProperty.SetValue(value); }
        }

        public Property<bool> LockedProperty
        {
            get { return _privateLockedProperty; }
        }

        private readonly Property<bool> _privateLockedBuyProperty = new Property<bool>();

        /// <summary>
        /// LockerModel never writes LockedBuy, so it holds only what other code sets directly.
        /// </summary>
        public bool LockedBuy
        {
            get { return LockedBuyProperty.GetValue(); }
            set { LockedBuyProperty.SetValue(value); }
        }

        public Property<bool> LockedBuyProperty
        {
            get { return _privateLockedBuyProperty; }
        }

        /// <summary>
        /// The constructor stores the owning model, which LockerModel passes as itself; the private
        /// setter keeps code outside this class from reassigning it.
        /// </summary>
        public LockerContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }
        
        public UiData.Property<int> LevelProperty { get; } = new UiData.Property<int>();
        public int Level
        {
            get { return LevelProperty.GetValue(); }
            set { LevelProperty.SetValue(value); }
        }

        public UiData.Property<bool> LockedByLevelProperty { get; } = new UiData.Property<bool>();
        public bool LockedByLevel
        {
            get { return LockedByLevelProperty.GetValue(); }
            set { LockedByLevelProperty.SetValue(value); }
        }

        public UiData.Property<string> MessageProperty { get; } = new UiData.Property<string>();
        public string Message
        {
            get { return MessageProperty.GetValue(); }
            set { MessageProperty.SetValue(value); }
        }
    }
}
