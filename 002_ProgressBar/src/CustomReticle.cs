/*
 * Drives a gaze reticle that fills a radial progress image while the gaze rests on an object, then
 * treats that object as clicked. Gvr gaze callbacks record the target and state. CheckLoading
 * reads the target's InteractiveGo row to pick the fill time, swap the reticle icon or animation
 * and show a tip, then starts a fill coroutine. When the fill ends, or a pad click arrives during
 * it, ProgressDone calls the target's OnClick, sets the Click state and restores the reticle.
 * Leaving the target stops the fill, and Triggered reports Click until ResetTrigger clears it.
 */
using DG.Tweening;
using System;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Receives gaze callbacks only while registered as GazeInputModule.gazePointer, which happens in
/// OnEnable.
/// </summary>
public class CustomReticle : MonoBehaviour, IGvrGazePointer
{
    /// <summary>
    /// ReadyProgress is set when gaze starts, Progress while a fill runs, Click once the fill or a
    /// pad click completes, and End after EndLoading or ResetTrigger.
    /// </summary>
    private enum StateDef
    {
        ReadyProgress,
        Progress,
        Click,
        End,
    }

    #region Inspector
    
    [Header("进度条")]
    [SerializeField]
    private Image mGazeImage;
    [SerializeField]
    private Image mProgressBG;
    [SerializeField]
    private Image mProgressImage;
    [SerializeField]
    private Animator mGazeAnim;
    [Header("提示")]
    [SerializeField]
    private InteractiveTips mTips;
    /// <summary>
    /// Fill duration in seconds, used when the target has no InteractiveGo or its row lookup
    /// returns null.
    /// </summary>
    [SerializeField]
    private float mDefaultProgressTime = 1f;
    #endregion

    #region Field

    /// <summary>
    /// Non-null while a fill coroutine is held; StartLoading returns early when it is set, so at
    /// most one fill runs at a time.
    /// </summary>
    private Coroutine mProgressProcess;
    private GameObject mGazeObj;
    /// <summary>
    /// Captured in Awake so ResetGaze can put the default sprite back after ChangeGaze swapped in a
    /// row icon.
    /// </summary>
    private Sprite mOriginalRazeSprite;
    private bool mProgressComplete;
    private StateDef mState;
    #endregion

    #region Mono
    public void Awake()
    {
        mOriginalRazeSprite = mGazeImage.sprite;
    }

    private void OnEnable()
    {
        GazeInputModule.gazePointer = this;
        ResetGaze();
    }

    private void OnDisable()
    {
        // Clears the global pointer only if it still refers to this reticle, so a reticle enabled
        // later is not unregistered by this one.
        if (this == GazeInputModule.gazePointer)
        {
            GazeInputModule.gazePointer = null;
        }
    }

    public void OnGazeEnabled()
    {
        mGazeImage.enabled = true;
        // Subscribed here and removed in OnGazeDisabled; the two calls must stay paired, or
        // OnClick would run once per extra subscription.
        DorterenPadService.Instance.m_ClickDelegate += OnClick;
    }

    /// <summary>
    /// A pad click counts only during a fill. EndLoading stops the coroutine first, so
    /// FillSelectionRadial cannot call ProgressDone a second time for the same gaze.
    /// </summary>
    private void OnClick(int fingerID)
    {
        if(mState == StateDef.Progress)
        {
            EndLoading();
            ProgressDone();
        }
    }

    public void OnGazeDisabled()
    {
        mGazeImage.enabled = false;
        DorterenPadService.Instance.m_ClickDelegate -= OnClick;
    }

    /// <summary>
    /// Icon, animation and tip follow the row even when the target is not clickable; the fill
    /// starts only when there is no InteractiveGo or IsClickAble is true. Example: a row with
    /// progress_time 2 gives a two-second fill.
    /// </summary>
    private void CheckLoading(GameObject target)
    {
        float progressTime = mDefaultProgressTime;
        InteractiveGo inter = target.GetComponent<InteractiveGo>();
        if (inter != null)
        {
            InteractiveRow row = inter.GetInteractRow();
            if (row != null)
            {
                progressTime = row.progress_time;
                ChangeGaze(row);
                if (Helper.IsTrue(row.show_tips))
                {
                    ShowTips(row.desc);
                }
            }
        }
        // When this is false the state stays ReadyProgress, so OnGazeStay calls CheckLoading again
        // on later frames and the fill starts as soon as the target becomes clickable.
        if (inter == null || inter.IsClickAble)
        {
            mProgressBG.enabled = true;
            StartLoading(progressTime);
        }
    }

    #region GvrGazePointer

    public void OnGazeStart(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive)
    {
        mGazeObj = targetObject;
        mState = StateDef.ReadyProgress;
        CheckLoading(targetObject);
    }

    private void ShowTips(string msg)
    {
        mTips.ShowTips(msg);
    }

    private void StartLoading(float time)
    {
        if (mProgressProcess != null)
        {
            return;
        }
        mState = StateDef.Progress;
        mProgressProcess = StartCoroutine(FillSelectionRadial(time, null));
    }

    private void ChangeGaze(InteractiveRow row)
    {
        if (row.IsGazeType(GazeType.Icon))
        {
            Sprite sp = Resources.Load<Sprite>(row.icon);
            mGazeImage.sprite = sp;
        }else if (row.IsGazeType(GazeType.Animation))
        {
            RuntimeAnimatorController runtime = Resources.Load<RuntimeAnimatorController>(row.animation);
            mGazeAnim.runtimeAnimatorController = runtime;
            mGazeAnim.enabled = true;
            mGazeAnim.Play(string.Empty);
        }
    }

    /// <summary>
    /// Retries only for the same target while no fill is held and the state is still ReadyProgress.
    /// After a click or exit the state has moved on, so staying on the object does not refill it.
    /// </summary>
    public void OnGazeStay(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive)
    {
        if (mGazeObj == targetObject)
        {
            if (mProgressProcess == null && mState == StateDef.ReadyProgress)
            {
                CheckLoading(targetObject);
                return;
            }
        }
    }

    /// <summary>
    /// Each frame sets fillAmount to timer / time. Example: time 1 with a 0.25 s frame shows 0,
    /// 0.25, 0.5 and 0.75, then 1. A time of 0 or less skips the loop and completes at once.
    /// </summary>
    private IEnumerator FillSelectionRadial(float time, Action callback)
    {
        mProgressImage.enabled = true;
        float timer = 0;
        mProgressImage.fillAmount = 0;
        Vector3 rot = Vector3.zero;

        while (timer < time)
        {
            mProgressImage.fillAmount = timer / time;            
            rot.z = -mProgressImage.fillAmount * 360;
            timer += Time.deltaTime;
            yield return null;
        }
        mProgressImage.fillAmount = 1;
        ProgressDone();
    }

    /// <summary>
    /// OnClick toggles the target's InteractiveGo, which changes the row it reports.
    /// mProgressProcess is not cleared here, so StartLoading does nothing until EndLoading runs on
    /// exit or a pad click.
    /// </summary>
    private void ProgressDone()
    {
        if(mGazeObj != null)
        {
            InteractiveGo inter = mGazeObj.GetComponent<InteractiveGo>();
            if(inter != null)
            {
                inter.OnClick();  
            }
        }
        mProgressComplete = true;
        mState = StateDef.Click;
        ResetGaze();
    }

    public void OnGazeExit(Camera camera, GameObject targetObject)
    {
        // The target is cleared first so OnGazeStay no longer matches the object just left.
        mGazeObj = null;
        EndLoading();
        ResetGaze();
    }

    /// <summary>
    /// Restores visuals only and leaves mState as it is.
    /// </summary>
    private void ResetGaze()
    {
        mGazeAnim.StopPlayback();
        mGazeAnim.enabled = false;
        mGazeImage.sprite = mOriginalRazeSprite;
        mProgressBG.enabled = false;
        mProgressImage.enabled = false;
        mTips.HideTips();
    }

    /// <summary>
    /// With no coroutine held, this only sets the state to End.
    /// </summary>
    private void EndLoading()
    {
        if (mProgressProcess != null)
        {
            StopCoroutine(mProgressProcess);
            mProgressProcess = null;
        }
        mState = StateDef.End;
    }

    public void OnGazeTriggerStart(Camera camera)
    {
        
    }

    public void OnGazeTriggerEnd(Camera camera)
    {
        
    }

    public void GetPointerRadius(out float innerRadius, out float outerRadius)
    {
        innerRadius = 0.0f;
        outerRadius = 0.0f;
    }

    #endregion

    /// <summary>
    /// Calls to this method are removed at compile time unless the DebugLog symbol is defined.
    /// </summary>
    [Conditional("DebugLog")]
    private void Log(string msg)
    {
        UnityEngine.Debug.Log(string.Format("{0} {1}", GetType().Name, msg));
    }

    /// <summary>
    /// True from ProgressDone until ResetTrigger runs, a new gaze starts (ReadyProgress), or
    /// EndLoading sets End.
    /// </summary>
    public bool Triggered
    {
        get
        {
            return mState == StateDef.Click;
        }
    }

    /// <summary>
    /// Changes only Click to End and leaves every other state as it is.
    /// </summary>
    public void ResetTrigger()
    {
        if(mState == StateDef.Click)
        {
            mState = StateDef.End;
        }
    }
    #endregion
}
