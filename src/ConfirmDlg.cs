/*
 * Shows a modal confirm dialog that blocks its parent's buttons while open. Show stores the
 * parent, turns off its colliders, caches the frame transforms and saves their rest positions once
 * per instance. It then plays the opening animation: the two lines part from their midpoint while
 * the background grows in height, and the panel fades in afterwards. A click is routed by collider
 * name to OnConfirm or OnCancel. RemoveSelf turns the parent's colliders back on and drops the
 * reference, and a parent named "DlgOver" gets its OverDlg shown again.
 */
using UnityEngine;
using System.Collections.Generic;
using NorleRio;
using IceEngine.Interfaces;
using IceEngine.Patterns;

public class ConfirmDlg : BasePopupUI {

    protected GameObject parent;

    UIPanel dragPanel;
    Transform downLine;
    Transform upLine;
    Transform backgroundMid;
    static readonly int UP_LINE = 1;
    /// <summary>
    /// Left unassigned, so it is 0 and stays distinct from the other two map keys, 1 and 2.
    /// </summary>
    static readonly int DOWN_LINE;
    static readonly int BLACK_BACKGROUND = 2;
    Dictionary<int, Vector3> initPosMap = new Dictionary<int, Vector3>();

    public virtual void Show( GameObject parent ) {
        base.Show();
        this.parent = parent;
        // Must come after the assignment above, because SetParentBtnEnabled reads the parent
        // field.
        SetParentBtnEnabled( false );
        if ( !dragPanel ) {
            dragPanel = transform.Find( "Panel" ).GetComponent<UIPanel>();
        }
        if ( !downLine ) {
            downLine = transform.Find( "Bounds/Down" );
        }
        if ( !upLine ) {
            upLine = transform.Find( "Bounds/Up" );
        }
        if ( !backgroundMid ) {
            backgroundMid = transform.Find( "Bounds/backgroundMid" );
        }
        //档第一次调用时保存对话框的初始位置
        if ( !initPosMap.ContainsKey( DOWN_LINE ) ) {
            initPosMap.Add( DOWN_LINE, downLine.position );
        }
        if ( !initPosMap.ContainsKey( UP_LINE ) ) {
            initPosMap.Add( UP_LINE, upLine.position );
        }
        if ( !initPosMap.ContainsKey( BLACK_BACKGROUND ) ) {
            initPosMap.Add( BLACK_BACKGROUND, backgroundMid.localScale );
        }
        //打开动画
        Vector3 mid = ( initPosMap[ DOWN_LINE ] + initPosMap[ UP_LINE ] ) / 2;
        // Both lines start at the midpoint of their saved positions; for example, rest heights of
        // 100 and -100 both start at 0 and then part back out.
        upLine.position = mid;
        downLine.position = mid;
        dragPanel.alpha = 0;
        backgroundMid.localScale = new Vector3( initPosMap[ BLACK_BACKGROUND ].x, 0, initPosMap[ BLACK_BACKGROUND ].z );
        Go.to( upLine, Global.POPUP_DIALOG_ANIMATION_TIME, new GoTweenConfig().position( initPosMap[ UP_LINE ] ) );
        Go.to( downLine, Global.POPUP_DIALOG_ANIMATION_TIME, new GoTweenConfig().position( initPosMap[ DOWN_LINE ] ) );
        // The panel's fade starts only when the background has finished growing, so opening takes
        // two animation periods.
        Go.to( backgroundMid, Global.POPUP_DIALOG_ANIMATION_TIME, new GoTweenConfig().vector3YProp( "localScale", initPosMap[ BLACK_BACKGROUND ].y ).onComplete(
                c => {
                    Go.to( dragPanel, Global.POPUP_DIALOG_ANIMATION_TIME, new GoTweenConfig().floatProp( "alpha", 1f ) );
                }

       ) );
    }

    /// <summary>
    /// Only RemoveSelf turns the parent's colliders back on.
    /// </summary>
    public override void Hide() {
        //显示重新开始对话框
        if ( parent != null && parent.name.Equals( "DlgOver" ) ) {
            OverDlg overDlg = parent.GetComponent<OverDlg>();
            overDlg.Show();
        }
        base.Hide();
    }


    public virtual void OnBtnClick() {
        Facade.Instance.SendNotification( "playSound", "click" );
        switch ( UICamera.lastHit.collider.gameObject.name ) {
            case "confirmBtn": OnConfirm(); break;
            case "cancelBtn": OnCancel(); break;
        }
    }

    private void SetParentBtnEnabled( bool value ) {
        if ( parent == null ) {
            return;
        }
        // Covers the parent's own collider as well as its children's.
        BoxCollider[] boxColliders = parent.GetComponentsInChildren<BoxCollider>();
        foreach ( BoxCollider b in boxColliders ) {
            b.enabled = value;
        }
    }

    public override void RemoveSelf() {
        base.RemoveSelf();
        SetParentBtnEnabled( true );
        parent = null;
    }

    protected virtual void OnConfirm() {
        // Does nothing unless the parent is "DlgOver"; subclasses override this for their own
        // action.
        if ( parent != null && parent.name.Equals( "DlgOver" ) ) {
            OverDlg overDlg = parent.GetComponent<OverDlg>();
            overDlg.Show();
            this.RemoveSelf();
        }
    }

    protected virtual void OnCancel() {
        Hide();
    }


}
