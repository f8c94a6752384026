/*
 * Shows a control overlay in front of the viewer, drops it out of sight and brings it back when
 * the viewer looks down. ShowAndBegin shows it for two seconds. DoWithdraw then lowers it and
 * fades it out, and MonitorToEnter polls the camera pitch. Once the view has stayed down long
 * enough, DoEnter fades the overlay back in and hands over to MonitorToWithdraw, which restarts
 * the withdraw once the view has stayed out of range. Each stage ends by starting the next as a
 * new coroutine. Loading, skip and progress calls are passed straight to the two panels.
 */
using System.Collections;
using UnityEngine;

namespace weltaRex {
    public class ControllerCanvas : MonoBehaviour {
        public ControllerLeftPanel  leftPanel;
        public ControllerRightPanel rightPanel;
        public CanvasGroup          canvas;

        /// <summary>
        /// The enter duration arrives in milliseconds, so 1500 becomes 1.5 seconds. Hide keeps the
        /// overlay invisible until ShowAndBegin runs.
        /// </summary>
        private void Start() {
            // Init Variables
            monitorToEnterAngle     = ADController.Instance.GetVideo360ControlAngle();
            monitorToEnterDuration  = ADController.Instance.GetVideo360ControlMillisecond() / 1000f;

            Hide();
        }

        public void ShowAndBegin() {
            StartCoroutine( DoInitialShow() );
        }

        /// <summary>
        /// Stopping every coroutine here keeps a pending look-down check, or a running show,
        /// withdraw or fade-in that would start one, from bringing the overlay back after it has
        /// been ended.
        /// </summary>
        public void HideAndEnd() {
            Hide();

            StopAllCoroutines();
        }

        public void CompleteLoading() {
            leftPanel.CompleteLoading();
        }

        public void SetSkipADRemainSecond( int remainSecond ) {
            rightPanel.SetSkipADRemainSecond( remainSecond );
        }

        public void ActivateSkipAD() {
            rightPanel.ActivateSkipAD();
        }

        public void UpdateVideoProgress( float currentTime, float totalTime ) {
            rightPanel.UpdateVideoProgress( currentTime, totalTime );
        }

        protected virtual void Show() {
            canvas.alpha = 1;
            leftPanel.Show();
            rightPanel.Show();
        }

        protected virtual void Hide() {
            canvas.alpha = 0;
            leftPanel.Hide();
            rightPanel.Hide();
        }

        /// <summary>
        /// Only the camera's yaw is kept, so the overlay stands upright in the direction the viewer
        /// faces even when the head is tilted.
        /// </summary>
        private void MakeItInFrontOfCamera() {
            Vector3 eulerAngles = Camera.main.transform.rotation.eulerAngles;
            transform.rotation = Quaternion.Euler( 0, eulerAngles.y, 0 );
        }

        private IEnumerator DoInitialShow() {
            MakeItInFrontOfCamera();
            Show();

            yield return new WaitForSeconds( 2 );
            StartCoroutine( DoWithdraw() );
        }

        private IEnumerator DoWithdraw() {
            Vector3 position = new Vector3();
            const float kWithdrawHeight = -5;
            const float kWithdrawSpeed  = 0.5f;
            float       alpha           = 1;
            const float kAlphaSpeed     = 0.1f;

            // Position starts at the origin. Each frame lowers y by 0.5 and alpha by 0.1, both
            // clamped, so it takes ten frames to reach y -5 and alpha 0.
            while( position.y > kWithdrawHeight ) {
                position.y = Mathf.Max( position.y - kWithdrawSpeed, kWithdrawHeight );
                alpha = Mathf.Max( alpha - kAlphaSpeed, 0 );

                transform.position  = position;
                canvas.alpha        = alpha;

                yield return null;
            }

            Hide();
            StartCoroutine( MonitorToEnter() );
        }

        private IEnumerator DoEnter() {
            MakeItInFrontOfCamera();
            Show();

            const float kFloatSpeed     = 0.1f;
            float       alpha = 0;
            // Resetting to the origin undoes the -5 drop left by DoWithdraw. Alpha then rises by
            // 0.1 per frame, reaching full view in ten frames.
            transform.position = new Vector3();

            while( alpha < 1 ) {
                alpha = Mathf.Min( alpha + kFloatSpeed, 1 );
                canvas.alpha = alpha;

                yield return null;
            }

            StartCoroutine( MonitorToWithdraw() );
        }

        private IEnumerator MonitorToEnter() {
            YieldInstruction checkInterval = new WaitForSeconds( 0.1f );
            float            currentAngle  = 0;
            float            inMonitorRangeBeginTime = 0;
            float            currentTime = 0;

            while( true ) {
                // eulerAngles.x runs from 0 to 360. Looking down gives 0 to 90 and looking up
                // wraps to 270 to 360, so the upper bound of 90 shuts out upward pitches.
                currentAngle = Camera.main.transform.rotation.eulerAngles.x;

                if( currentAngle >= monitorToEnterAngle && currentAngle <= 90 ) {
                    currentTime = Time.timeSinceLevelLoad;

                    // A begin time of 0 means the view is not yet in range. With an angle of 30
                    // and a duration of 1.5 s, a pitch of 40 first seen at 10.0 s ends the loop at
                    // the check near 11.5 s. A pitch below 30 in between resets the count.
                    if( inMonitorRangeBeginTime == 0 ) {
                        inMonitorRangeBeginTime = currentTime;

                    } else if( currentTime - inMonitorRangeBeginTime >= monitorToEnterDuration ) {
                        break;
                    }

                } else {
                    inMonitorRangeBeginTime = 0;
                }

                yield return checkInterval;
            }

            StartCoroutine( DoEnter() );
        }

        private IEnumerator MonitorToWithdraw() {
            YieldInstruction checkInterval          = new WaitForSeconds( 0.1f );
            float            currentAngle           = 0;
            float            outOfMonitorRangeBeginTime = 0;
            float            currentTime            = 0;

            while( true ) {
                currentAngle = Camera.main.transform.rotation.eulerAngles.x;

                // This angle is lower than the enter angle of 30. A pitch between 25 and 30
                // therefore keeps a shown overlay in place but does not bring a hidden one back.
                if( currentAngle >= monitorToWithdrawAngle && currentAngle <= 90 ) {
                    outOfMonitorRangeBeginTime = 0;

                } else {
                    currentTime = Time.timeSinceLevelLoad;

                    // The timer runs only while the view is out of range and resets when the view
                    // returns. The loop ends once monitorToWithdrawDuration seconds have passed
                    // out of range.
                    if( outOfMonitorRangeBeginTime == 0 ) {
                        outOfMonitorRangeBeginTime = currentTime;

                    }else if( currentTime - outOfMonitorRangeBeginTime >= monitorToWithdrawDuration ) {
                        break;
                    }
                }
                
                yield return checkInterval;
            }

            StartCoroutine( DoWithdraw() );
        }

        //{ HardCode
        private float monitorToEnterAngle    = 30;
        private float monitorToWithdrawAngle = 25;
        //}

        private float                    monitorToEnterDuration;
        private float                    monitorToWithdrawDuration;
    }
}
