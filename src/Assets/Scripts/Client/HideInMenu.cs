using UnityDI;
using UnityEngine;

namespace Fencing
{
    /// <summary>
    /// Вкл или выкл объекта при нахождении в меню  
    /// </summary>
    public class HideInMenu : MonoBehaviour
    {
        [Dependency] private GameBBMediator _gameBbMediator;    
        
        /// <summary>
        /// Ссылка на цель, которая скрывается или раскрывается
        /// </summary>
        [SerializeField] private GameObject _target;
        
        /// <summary>
        /// НЕ скрывать в бою, а скрывать в меню 
        /// </summary>
        [SerializeField] private bool _invert;

        /// <summary>
        /// Injection must happen before subscribing.
        /// </summary>
        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            _gameBbMediator.OnReturnFromBattle += GameBbMediatorOnOnReturnFromBattle;
            _gameBbMediator.OnBattlePrepare += GameBbMediatorOnOnBattlePrepare;
            // The current state is applied at once, because the events only fire on later
            // transitions.
            if (_gameBbMediator.IsInMenu)
            {
                GameBbMediatorOnOnReturnFromBattle();    
            }
            else
            {
                GameBbMediatorOnOnBattlePrepare();    
            }
        }

        private void OnDestroy()
        {
            _gameBbMediator.OnReturnFromBattle -= GameBbMediatorOnOnReturnFromBattle;
            _gameBbMediator.OnBattlePrepare -= GameBbMediatorOnOnBattlePrepare;
        }

        /// <summary>
        /// Сработка при начале боя
        /// </summary>
        private void GameBbMediatorOnOnBattlePrepare()
        {
            // With _invert false, the target is visible in battle and hidden in the menu. True
            // reverses both.
            _target.SetActive(!_invert);
        }

        /// <summary>
        /// Сработка при возвращении в меню 
        /// </summary>
        private void GameBbMediatorOnOnReturnFromBattle()
        {
            _target.SetActive(_invert);
        }
    }
}
