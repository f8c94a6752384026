/*
 * Hover highlight for a UI item. On pointer enter it swaps colours, and optionally the sprite,
 * scales the item up and tweens it forward in z. Only after that tween finishes does it subscribe
 * to clicks and set IsClickAble. Exit or click undoes all of this and tweens the item back, and
 * subscribes to enter again once that tween completes, so the enter and exit handlers alternate.
 * An optional ChangeOrderInterface on the same object is told Change on enter and Reset after the
 * exit tween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIHighLight : MonoBehaviour , ClickAbleInterface
{
    [Header( "划过高亮颜色改变" )]
    [Tooltip( "改变颜色物体列表" )]
    [SerializeField]
    private Graphic[] m_ChangeColorList;
    /// <summary>
    /// Must hold at least as many colours as m_ChangeColorList, because ChangeColor indexes this
    /// array up to that list's length.
    /// </summary>
    [Tooltip( "高亮颜色列表,对应物体列表" )]
    [SerializeField]
    private Color[] m_HighLightList;
    private Color[] m_NormalColorList;

    [SerializeField]
    private Image m_ChangeImage;
    [SerializeField]
    private Sprite m_ChangeSprite;
    private Vector3 m_OrigScale;
    private Sprite m_OrigSprite;
    private Image m_OrigImage;
    private bool IsClick;//是否点击,可点击取消
    private ChangeOrderInterface m_ChangeOrder;

    [Header( "动画改变" )]
    [SerializeField]
    private float m_Time = 0.2f;
    [SerializeField]
    private float m_MoveZ = -0.2F;
    [SerializeField]
    private float m_Scale = 1.4f;

    public bool IsClickAble { get; private set; }

    void Awake( )
    {
        EventTriggerListener.Get( this.gameObject ).onEnter += OnEnter;
        // The colours are captured here, so whatever colours the graphics have at Awake become the
        // ones restored on exit.
        m_NormalColorList = new Color[m_ChangeColorList.Length];
        for ( int i = 0 , len = m_ChangeColorList.Length ; i < len ; i++ )
        {
            m_NormalColorList[i] = m_ChangeColorList[i].color;
        }
        if ( IsChangeImage )
        {
            // The sprite swapped in on enter comes from m_ChangeImage.sprite. The original sprite
            // is read from this object's own Image.
            m_OrigImage = this.GetComponent<Image>( );
            if ( m_OrigImage != null )
            {
                m_OrigSprite = m_OrigImage.sprite;
            }
        }
        m_OrigScale = this.transform.localScale;
        m_ChangeOrder = this.GetComponent<ChangeOrderInterface>( );
    }

    bool IsChangeImage
    {
        get
        {
            return m_ChangeImage != null;
        }
    }

    void OnEnter( GameObject go , PointerEventData eventData )
    {
        if ( m_ChangeOrder != null )
        {
            m_ChangeOrder.Change( );
        }
        if ( IsChangeImage && m_OrigImage != null && m_ChangeImage != null )
        {
            m_OrigImage.sprite = m_ChangeImage.sprite;
        }
        // Enter unsubscribes itself, so repeated enter events cannot stack the scale-up or the
        // tween.
        EventTriggerListener.Get( this.gameObject ).onEnter -= OnEnter;
        EventTriggerListener.Get( this.gameObject ).onExit += OnExit;
        IsClickAble = false;
        // The scaled vector goes through Helper.CopyPosZ with 1. With the defaults, an original
        // scale of (1,1,1) times m_Scale 1.4 gives (1.4,1.4,1.4) before that call.
        this.transform.localScale = Helper.CopyPosZ( m_OrigScale * m_Scale , 1f );
        ChangeColor( m_HighLightList );
        // Clicks are subscribed only when the move completes, so clicks during the 0.2 s move are
        // ignored.
        this.transform.DOLocalMoveZ( m_MoveZ , m_Time )
            .OnComplete( ( ) =>
             {
                 IsClickAble = true;
                 EventTriggerListener.Get( this.gameObject ).onClick += OnClick;
             } );


    }

    void OnExit( GameObject go , PointerEventData eventData )
    {
        // An enter move still running is stopped, so it cannot make the item clickable afterwards.
        this.transform.DOKill( );
        EventTriggerListener.Get( this.gameObject ).onExit -= OnExit;
        EventTriggerListener.Get( this.gameObject ).onClick -= OnClick;
        if ( IsChangeImage && m_OrigImage != null && m_OrigSprite != null )
        {
            m_OrigImage.sprite = m_OrigSprite;
        }
        IsClickAble = false;
        ChangeColor( m_NormalColorList );
        // This move and the DOScale below run in parallel for m_Time.
        this.transform.DOLocalMoveZ( 0f , m_Time )
          .OnComplete( ( ) =>
           {
               // Sets the original scale, where DOScale below has run for the same time.
               this.transform.localScale = m_OrigScale;
               EventTriggerListener.Get( this.gameObject ).onEnter += OnEnter;
               if ( m_ChangeOrder != null )
               {
                   m_ChangeOrder.Reset( );
               }
           } );
        this.transform.DOScale( m_OrigScale , m_Time );
    }

    void OnClick( GameObject go , PointerEventData eventData )
    {
        // Flips on every click. The click then ends the hover exactly as an exit does, so the item
        // has to be entered again before it takes another click.
        IsClick = !IsClick;
        OnExit( null , null );
    }

    private void ChangeColor( Color[] colorList )
    {
        for ( int i = 0 , len = m_ChangeColorList.Length ; i < len ; i++ )
        {
            m_ChangeColorList[i].color = colorList[i];
        }
    }

    /// <summary>
    /// Restores colours and z at once, without tweens. Scale, sprite and event subscriptions are
    /// left as they are.
    /// </summary>
    public void Reset( )
    {
        IsClickAble = false;
        ChangeColor( m_NormalColorList );
        this.transform.localPosition = Helper.CopyPosZ( this.transform.localPosition , 0f );
    }
}
