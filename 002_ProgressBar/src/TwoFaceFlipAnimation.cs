/*
 * Flips this object by a further 180 degrees about X or Y at random intervals, so a front and a
 * back child take turns facing out. OnEnable starts one coroutine, and the mIsRun check keeps a
 * second from starting. OnDisable clears mIsRun, and the loop then ends after its current pass and
 * resets the rotation. mSumRot holds the total of all flips so far.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TwoFaceFlipAnimation : MonoBehaviour
{
    private enum FlipType
    {
        FlipX,
        FlipY
    }

    [SerializeField]
    private GameObject mFront = null;

    [SerializeField]
    private GameObject mBack = null;

    private bool mIsRun = false;

    [SerializeField]
    private int mType = (int)FlipType.FlipX;

    [SerializeField]
    private float mTime = 6f;

    [SerializeField]
    private float mFlipTime = 1f;

    private bool mIsShowFront = true;

    private Vector3 mSumRot = Vector3.zero;

    private void Start()
    {
    }

    void OnEnable()
    {
        StartFlip();
    }

    void OnDisable()
    {
        StopFlip();
        Debug.Log("TFFA OnDisable");
    }

    private void StartFlip()
    {
        if (!mIsRun)
        {
            mIsRun = true;
            StartCoroutine(FlipProcess());
        }
    }

    private void StopFlip()
    {
        mIsRun = false;
    }

    private IEnumerator FlipProcess()
    {
        while (mIsRun)
        {
            // With the default mTime of 6, the wait falls between 1.5 and 6 seconds.
            var time = Random.Range(mTime / 4.0f, mTime);
            yield return new WaitForSeconds(time);
            var flipY = 0.5f < Random.Range(0f, 1f) ? 1 : 0;
            mSumRot += flipY == 1 ? new Vector3(180, 0, 0) : new Vector3(0, 180, 0);

            var targetRot = Quaternion.Euler(mSumRot);
            // Whichever face is hidden gets the rotation that the whole object is about to reach.
            if (mIsShowFront)
                mBack.transform.localRotation = targetRot;
            else
                mFront.transform.localRotation = targetRot;


            var orgRot = transform.localRotation;
            {
                var runTime = 0.0f;
                while (runTime < mFlipTime)
                {
                    // Squaring the time fraction eases the turn in, so halfway through mFlipTime
                    // only a quarter of the rotation is done.
                    transform.localRotation = Quaternion.Lerp(orgRot, targetRot, Mathf.Pow(runTime / mFlipTime, 2));
                    yield return null;
                    runTime += Time.deltaTime;
                }
            }
            // The loop can stop short of targetRot, so the final angles are snapped to the running
            // total.
            transform.localEulerAngles = mSumRot;

            mIsShowFront = !mIsShowFront;
        }

        transform.localRotation = Quaternion.identity;
    }
}
