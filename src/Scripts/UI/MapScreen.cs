/*
 * Gives the campaign map a view model: in Start MapScreen injects its Gui, wraps itself in a
 * MapContext and sets that on the UIRootContext, so bound UI can call GoBack to return to
 * CampaignMMXScreen.
 */
using PestelLib.UI;
using UnityEngine;
using UiData;

namespace Fencing
{
    public class MapContext : Context, IModelReference
    {
        public MapContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }
    }

    public class MapScreen : MonoBehaviour
    {
        #region DI services
        [UnityDI.Dependency] private Gui _gui;
        #endregion

        public MapContext _viewModel;

        private void Start()
        {
            UnityDI.ContainerHolder.Container.BuildUp(this);
            _viewModel = new MapContext(this);
            GetComponent<UIRootContext>().SetContext(_viewModel);
        }

        #region Binding methodst
        [BindableMethod]
        public void GoBack()
        {
            _gui.Show<CampaignMMXScreen>();
        }
       

        #endregion
    }
}
