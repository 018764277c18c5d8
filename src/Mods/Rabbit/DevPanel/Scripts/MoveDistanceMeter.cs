/*
 * Measures from how far away the player's Move action can reach the opponent. Pressing keypad
 * Enter turns the opponent's AI off, places the fighters at x -2 and x 2, and starts a coroutine.
 * The coroutine fires Move and waits for it to end; while no hit has been scored, it starts again
 * 0.1 further along x. CleanUp stops the coroutine, resets the hit flag and unsubscribes, and it
 * runs before each test, at the end of a test and on destroy.
 */
using System.Collections;
using S;
using UnityDI;
using UnityEngine;

public class MoveDistanceMeter : InitableMonoBehaviour
{
    /// <summary>
    /// Player and PlayerAttack share the Player id, and the AI sportsman and its PlayerAttack share
    /// the Opponent id.
    /// </summary>
    [Dependency("Player")]
    private Fencing.Player _player;
    [Dependency("Opponent")]
    private Fencing.AISportsman _opponent;

    [Dependency("Player")]
    private Fencing.PlayerAttack _playerAttack;
    [Dependency("Opponent")]
    private Fencing.PlayerAttack _opponentAttack;

    private bool _isMoveHitted;
    private Coroutine _distanceCheckRoutine;
    private Vector3 _lastPosition;
    private float _lastDistance;

    protected override void SafeStart()
    {
        base.SafeStart();
        ContainerHolder.Container.BuildUp(this);
    }

    private void OnDestroy()
    {
        CleanUp();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            StartTest();
        }
    }

    private void StartTest()
    {
        CleanUp();
        _opponent.BrainMode = Fencing.AIMode.Off;
        var playerPos = _player.transform.position;
        var oppoPos = _opponent.transform.position;
        playerPos.x = -2;
        oppoPos.x = 2;

        _player.transform.position = playerPos;
        _opponent.transform.position = oppoPos;
        _player.OnHitsChanged += OnHitsChanged;

        _distanceCheckRoutine = StartCoroutine(CheckDistance());
    }

    private IEnumerator CheckDistance()
    {
        while (!_isMoveHitted)
        {
            _lastPosition = _player.transform.position;
            // The gap at the start of this attempt: 4 on the first try when y and z are equal,
            // then 3.9, 3.8 and so on.
            _lastDistance = (_player.transform.position - _opponent.transform.position).magnitude;
            _playerAttack.DebugInputAction(BattleActionSlot.Move);
            while (_playerAttack.CurrentAction != null)
                yield return null;

            if (!_isMoveHitted)
            {
                _lastPosition.x += 0.1f;
                _player.transform.position = _lastPosition;
            }
            else
            {
                // The distance the player covered during the move that scored the hit.
                var dist = (_lastPosition - _player.transform.position).magnitude;
            }
        }
        
        CleanUp();
    }

    private void OnHitsChanged()
    {
        if (_player.Hits > 0)
            _isMoveHitted = true;
    }

    private void CleanUp()
    {
        if(_distanceCheckRoutine != null)
            StopCoroutine(_distanceCheckRoutine);
        _distanceCheckRoutine = null;
        _isMoveHitted = false;
        _player.OnHitsChanged -= OnHitsChanged;
    }
}
