/*
 * Plays the versus loading-screen animation for one sportsman. It picks the "both" set of start,
 * idle and end clips for the main player and the "right" set otherwise, enters the loading-screen
 * state, and ends it 3.2 s later.
 */
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
using PestelLib.QualitySwitcher;
using PestelLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class SportsmanLoadingScreenAnimations : MonoBehaviour
    {
        private string[] _startAnims = new string[]{"vs_screen_start_right_1", "vs_screen_start_both_1"};
        private string[] _idleAnims = new string[]{"vs_screen_idle_right_1", "vs_screen_idle_both_1"};
        private string[] _endAnims = new string[]{"vs_screen_end_right_1", "vs_screen_end_both_1"};
    
        [DependencyAttribute]
        private Sportsman _sportsman;

        private IEnumerator Start()
        {
            ContainerHolder.Container.BuildUp(this);
        
            var _playMakerFsm = GetComponent<CharacterFSMHolder>();
            // Index 1 selects the "both" clips and index 0 the "right" clips, matching the order
            // of the three arrays.
            int randIndex = _sportsman.IsMainPlayer ? 1 : 0;
            _playMakerFsm.Fsm.VSStart = _startAnims[randIndex];
            _playMakerFsm.Fsm.VSIdle = _idleAnims[randIndex];
            _playMakerFsm.Fsm.VSEnd = _endAnims[randIndex];
            _playMakerFsm.ProcessEvent(CharacterFSM.FsmEvent.OnLoadingScreen);
            yield return new WaitForSeconds(3.2f);
            _playMakerFsm.ProcessEvent(CharacterFSM.FsmEvent.OnEndLoadingAnim);
        }
    }
}
