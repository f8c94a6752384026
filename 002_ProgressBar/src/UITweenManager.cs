/*
 * Brings the hovered child of mParent forward in z and shows a shared panel, mExitListener, over
 * it with a Play button. Entering a new child first sends the previous one back through
 * ResetLastObj. Leaving the panel does the same, unless the pointer has moved onto Play. mEnterGo
 * holds the single forward child and is null when there is none.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITweenManager : MonoBehaviour
{
    [SerializeField]
    private Transform mParent;
    [SerializeField]
    private Transform mExitListener;
    private GameObject mEnterGo;
    private GameObject mPlayBtn;

    [SerializeField]
    private float mMoveZ = 20;

    [SerializeField]
    private float mMoveTime = 1f;

    public void Awake( )
    {
        if ( mParent == null ) return;
        int len = mParent.transform.childCount;
        for ( int i = 0 ; i < len ; i++ )
        {
            Transform child = mParent.GetChild( i );
            if ( mExitListener != null && child == mExitListener.transform )
                continue;
            // Handlers are assigned with "=", replacing any onEnter delegate the child already
            // had.
            EventTriggerListener.Get( child ).onEnter = OnEnter;
        }
        if ( mExitListener != null )
        {
            EventTriggerListener.Get( mExitListener ).onExit = OnEnterLeavePanel;

            // The panel needs a child named "Play". Otherwise Find returns null and reading
            // gameObject throws.
            mPlayBtn = mExitListener.Find( "Play" ).gameObject;
            EventTriggerListener.Get( mPlayBtn.transform ).onClick = OnClick;

            mExitListener.gameObject.SetActive( false );
        }
    }

    void OnEnter( GameObject go, PointerEventData eventData )
    {
        if ( mEnterGo != null )
        {
            ResetLastObj( );
        }
        //运动停止射线 碰撞
        Graphic rayAble = go.GetComponent<Graphic>( );
        // The moving child stops receiving raycasts. ResetLastObj turns them back on only after
        // the child has returned.
        rayAble.raycastTarget = false;
        go.transform.DOKill( );
        if ( mPlayBtn != null )
        {
            mPlayBtn.SetActive( false );
        }
        // Resets z to 0 so that the forward move always starts from the rest plane, even if an
        // earlier tween was killed midway.
        go.transform.localPosition = CopyPosZ( go.transform.localPosition , 0 );
        go.transform.DOLocalMoveZ( -mMoveZ , mMoveTime )
            .OnComplete( ( ) =>
            {
                if ( mPlayBtn != null )
                {
                    mPlayBtn.SetActive( true );
                }
            } );
        if ( mExitListener != null )
        {
            mExitListener.gameObject.SetActive( true );
            // The panel starts at the child's position and moves forward with it over the same
            // time.
            mExitListener.localPosition = go.transform.localPosition;
            mExitListener.DOLocalMoveZ( -mMoveZ , mMoveTime );
        }
        Debug.Log( "点中:" + go.name );
        mEnterGo = go;
    }

    void OnClick( GameObject go, PointerEventData eventData )
    {
        if ( mEnterGo.name == "addloacalgame" )
        {
            print( "GO" );
            return;
        }
        Debug.Log( "点击了开始游戏" );
    }

    private void ResetLastObj( )
    {
        mEnterGo.transform.DOKill( );
        Graphic rayAble = mEnterGo.GetComponent<Graphic>( );
        // Time is proportional to the remaining distance. With mMoveZ 20 and mMoveTime 1, a child
        // at z -10 returns in 0.5 s.
        float time = Mathf.Abs( mEnterGo.transform.localPosition.z / mMoveZ ) * mMoveTime;
        mEnterGo.transform.DOLocalMoveZ( 0f , time )
            .OnComplete( ( ) =>
            {
                rayAble.raycastTarget = true;
            } );

        if ( mExitListener != null )
        {
            mExitListener.DOKill( );
            mExitListener.gameObject.SetActive( false );
        }

        mEnterGo = null;
    }

    void OnEnterLeavePanel( GameObject go, PointerEventData eventData )
    {
        // Moving from the panel onto its own Play button also counts as leaving, so that case
        // keeps the current child forward.
        GameObject raycastGo = eventData.pointerCurrentRaycast.gameObject;
        if ( raycastGo != null && raycastGo == mPlayBtn )
        {
            Debug.Log( "击中点击按钮:" );
            return;
        }
        Debug.Log( "离开:" + go.name );
        ResetLastObj( );
    }

    Vector3 CopyPosZ( Vector3 pos, float z )
    {
        pos.z = z;
        return pos;
    }

    Color CopyColor( Color color, float alpha )
    {
        color.a = alpha;
        return color;
    }
}
