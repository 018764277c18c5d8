// Stand-in for the maker's PestelLib.UI: how a screen is shown (GuiScreenType), what happens to it (ScreenEvent), screen contracts.
namespace PestelLib.UI
{
    public enum GuiScreenType
    {
        // Screens: one shows at a time, the one before it waits in the back stack.
        DEFAULT,
        Screen,
        Fullscreen,
        MainMenuScreen,
        Campaign,
        Eliminate,
        ClosePrevious,
        SemiModal,
        SemiModalNotCloseable,
        GameScreen,
        Uniq,
        AnotherScreen,
        Temporary,
        Battle,

        // Dialogs: shown over the screens.
        Dialog,
        Popup,
        Modal,
        ModalDialog,
        ModalNotCloseable,
        Window,
        MessageWindow,
        Creadits,
        Persistent,

        // Layers: shown and hidden on their own, outside the back stack (POPUP_3D: over the 3D world map, which takes the taps).
        POPUP_3D,
        UI,
        NonUI,
        System,
        Attached,
        Layer_1,
        Layer_2,
        FadeUI,
        FadeTheScene,
        UIBlackFadeAnimate,
        AdditionalServices,
        Overlay,
        Separate
    }

    // Gui raises Show when a screen becomes visible and Hide when it stops being visible (and WillBecameUnloaded before, to a
    // screen its prefab unloads when hidden); the others are the screens' own.
    public enum ScreenEvent
    {
        Show,
        Hide,
        Shown,
        ShowEnd,
        HideEnd,
        Destroy,
        Closeed,
        WillBecameShown,
        WasHidden,
        WillBecameUnloaded,
        BeforeClose,
        OnHideWithoutAnimation,
        BackButton,
        BackPressed,
        Pause,
        Resume,
        ActiveChanged,
        RequestToClose
    }

    public interface IScreen
    {
        void OnScreenEvent(ScreenEvent evt);
    }
}

namespace UI.Sources
{
    public interface IReturnable
    {
    }
}
