/*
 * Shows a "tap to start" hint, then starts the round on the first tap. Show slides the hint in
 * from x = 1500 and keeps the script disabled, so Update does not run until the slide ends. After
 * that, a mouse press while the game is not paused and Game.Instance.state equals 11 hides the
 * popup. Hiding sends "startGame", and a start sound is played.
 */
using UnityEngine;
using NorleRio;

using System.Collections.Generic;
using IceEngine.Interfaces;
using IceEngine.Patterns;

public class CountDownShow : BasePopupUI {

    /// <summary>
    /// Static, so the first instance's hint position is used by every later Show.
    /// </summary>
    private static bool isSavedOriginalPos = false;
    private static Vector3 hintOriginalPos;

    private Transform hint;
    public List<GameObject> nums;
    private bool startCountDown;

    public override void Show() {
        base.Show();
        enabled = false;
        Transform trans = this.transform;
        hint = trans.Find( "Hint" );
        if ( !isSavedOriginalPos ) {
            isSavedOriginalPos = true;
            hintOriginalPos = hint.position;
        }
        hint.position = new Vector3( 1500, hintOriginalPos.y, 0 );
        Go.to( hint, 0.4f, new GoTweenConfig().position( hintOriginalPos ).setEaseType( GoEaseType.BackOut ).onComplete(
              c => {
                  enabled = true;
                  Vector3 p = hint.position;
                  // Once the hint has landed, its z is lowered by 1.
                  p.z -= 1f;
                  hint.position = p;
              }
     ) );
        foreach ( GameObject num in nums ) {
            // Every number object starts hidden.
            num.SetActiveRecursively( false );
        }
    }
    public override void Hide() {
        base.Hide();
        Facade.Instance.SendNotification( "startGame" );
        startCountDown = false;
    }
    private void Update() {
        if ( !parentEnabled ) {
            parentEnabled = true;
        }
        if ( !Global.m_gamePause && !startCountDown && Input.GetMouseButtonDown( 0 ) && Game.Instance.state == 11 ) {
            StartCountDown();
        }
    }

    private void StartCountDown() {
        startCountDown = true;
        Hide();
        Facade.Instance.SendNotification( "playSound", "start" );
    }

    private void ShowNum( int idx ) {
    }

}
