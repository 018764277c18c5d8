/*
 * Two bindable view models for picking a tower mode. MkTowerModeContext describes one mode entry:
 * its display name, whether it is active or unlocked, an image position string and the MkTowerMode
 * value it stands for. MkTowerModesContext holds the name of the active mode, whether the mode
 * list is visible, and the collection of entries. Each value sits in a private readonly Property
 * or Collection, exposed through a get-only property for binding and a plain property that reads
 * and writes through it.
 */
using S;
using UiData;

namespace Fencing
{

    public class MkTowerModeContext : Context
    {
        private readonly Property<string> _privateMkTowerModeNameProperty = new Property<string>(false);

        private readonly Property<bool> _privateActiveModeProperty = new Property<bool>(false);

        private readonly Property<bool> _privateIsUnlockedModeProperty = new Property<bool>(false);

        private readonly Property<string> _privateImagePositionProperty = new Property<string>(false);

        /// <summary>
        /// Carries the MkTowerMode enum value itself, alongside the display name.
        /// </summary>
        private readonly Property<MkTowerMode> _privateMkTowerModeProperty = new Property<MkTowerMode>(false);

        public Property<string> MkTowerModeNameProperty
        {
            get { return _privateMkTowerModeNameProperty; }
        }

        public string MkTowerModeName
        {
            get { return MkTowerModeNameProperty.GetValue(); }
            set { MkTowerModeNameProperty.SetValue(value); }
        }

        /// <summary>
        /// ActiveMode is a per-entry flag. It is kept separately from
        /// MkTowerModesContext.MkModeActive, and no code shown here keeps the two in step.
        /// </summary>
        public Property<bool> ActiveModeProperty
        {
            get { return _privateActiveModeProperty; }
        }

        public bool ActiveMode
        {
            get { return ActiveModeProperty.GetValue(); }
            set { ActiveModeProperty.SetValue(value); }
        }

        public Property<bool> IsUnlockedModeProperty
        {
            get { return _privateIsUnlockedModeProperty; }
        }

        public bool IsUnlockedMode
        {
            get { return IsUnlockedModeProperty.GetValue(); }
            set { IsUnlockedModeProperty.SetValue(value); }
        }

        public Property<string> ImagePositionProperty
        {
            get { return _privateImagePositionProperty; }
        }

        public string ImagePosition
        {
            get { return ImagePositionProperty.GetValue(); }
            set { ImagePositionProperty.SetValue(value); }
        }

        public Property<MkTowerMode> MkTowerModeProperty
        {
            get { return _privateMkTowerModeProperty; }
        }

        public MkTowerMode MkTowerMode
        {
            get { return MkTowerModeProperty.GetValue(); }
            set { MkTowerModeProperty.SetValue(value); }
        }

    }

    public class MkTowerModesContext : Context, IModelReference
    {
        /// <summary>
        /// The active mode is stored as a string, independently of the entries' ActiveMode flags.
        /// </summary>
        private readonly Property<string> _privateMkModeActiveProperty = new Property<string>(false);

        private readonly Property<bool> _privateIsVIsibleModeListProperty = new Property<bool>(false);

        /// <summary>
        /// Created with false, unlike the parameterless Collection used for HardMoney in the reward
        /// screen's context.
        /// </summary>
        private readonly Collection<MkTowerModeContext> _privateMkTowerModes = new Collection<MkTowerModeContext>(false);

        public Property<string> MkModeActiveProperty
        {
            get { return _privateMkModeActiveProperty; }
        }

        public string MkModeActive
        {
            get { return MkModeActiveProperty.GetValue(); }
            set { MkModeActiveProperty.SetValue(value); }
        }

        public Property<bool> IsVIsibleModeListProperty
        {
            get { return _privateIsVIsibleModeListProperty; }
        }

        public bool IsVIsibleModeList
        {
            get { return IsVIsibleModeListProperty.GetValue(); }
            set { IsVIsibleModeListProperty.SetValue(value); }
        }

        /// <summary>
        /// Getter only, so the collection instance never changes; callers edit its contents
        /// instead.
        /// </summary>
        public Collection<MkTowerModeContext> MkTowerModes
        {
            get { return _privateMkTowerModes; }
        }

        /// <summary>
        /// Settable and with no constructor, so Model stays unset until assigned from outside.
        /// </summary>
        public object Model { get; set; }
    }

}
