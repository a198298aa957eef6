/*
 * Drives a debug overlay that shows frame rate, fish count, sync and script times, script ID and
 * local credit. It also turns any logged exception into a game stop plus an on-screen error. Start
 * subscribes to Unity's log callback, and OnDestroy unsubscribes. The update methods do nothing
 * while showing is false, and setting isShow also turns the whole object on or off.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using Utility;

namespace WelbeBex
{
    public class SystemWatcher : SingletonMono<SystemWatcher>
    {
        private const int FPS_SAMPLES = 30;

        public Text txtFPS;
        public Text txtFishCount;
        public Text txtVersion;
        public Text txtScript;
        public Text txtScriptTime;
        public Text txtSyncTime;
        public Text txtLocalCredit;
        [TextArea]
        public string versionTips;

        /// <summary>
        /// Starts true. The isShow setter also switches the GameObject, while assigning showing
        /// directly does not.
        /// </summary>
        public bool showing = true;
        public bool isShow
        {
            set
            {
                showing = value;
                gameObject.SetActive(showing);
            }
        }

        void Start()
        {
            if (txtVersion != null)
                txtVersion.text = versionTips;

            // The handler stays subscribed until OnDestroy removes it.
            Application.logMessageReceived += HandleUnityLog;
        }

        void HandleUnityLog(string condition, string stackTrace, LogType type)
        {
            // Only exceptions are handled; errors, warnings and ordinary logs are ignored.
            if (type == LogType.Exception)
            {
                ShowError(condition + "\n" + stackTrace);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Stops the endlessly looping colour tween that ShowError may have started on
            // txtVersion.
            txtVersion.DOKill();
            Application.logMessageReceived -= HandleUnityLog;

            txtFPS = null;
            txtFishCount = null;
            txtVersion = null;
            txtScript = null;
            txtScriptTime = null;
            txtSyncTime = null;
            txtLocalCredit = null;
        }

        private int frames = 0;
        private float accumulate;
        void Update()
        {
            if (!showing)
                return;

            accumulate += Time.deltaTime;

            // Averages over 30 frames. For example, 30 frames in 0.5 s gives 1 / (0.5 / 30) = 60
            // fps; the counters then reset for the next window.
            if (++frames >= FPS_SAMPLES)
            {
                float fps = 1f / (accumulate / frames);
                ShowFPS(fps);

                frames = 0;
                accumulate = 0;
            }
        }

        void ShowFPS(float fps)
        {
            if (txtFPS)
            {
                txtFPS.text = fps.ToString("F2");
                // Lerp clamps its factor, so 30 fps is halfway between red and green and 60 fps or
                // more is fully green.
                txtFPS.color = Color.Lerp(Color.red, Color.green, fps / 60f);
            }
        }

        public void UpdateFishCount(int count, int total)
        {
            if (!showing)
                return;

            if (txtFishCount)
                txtFishCount.text = count.ToString();
        }

        public void UpdateSyncTime(float time)
        {
            if (!showing)
                return;

            if (txtSyncTime)
                txtSyncTime.text = time.ToString("F2");
        }

        public void UpdateScriptTime(float localTime, float serverTime)
        {
            if (!showing)
                return;

            if (txtScriptTime)
                txtScriptTime.text = (int)localTime + ", " + (int)serverTime;
        }

        public void UpdateScriptID(string scriptID)
        {
            if (!showing)
                return;

            if (txtScript)
                txtScript.text = scriptID;
        }

        public void UpdateLocalPlayerCredit(int credit)
        {
            if (!showing)
                return;

            if (txtLocalCredit)
                txtLocalCredit.text = credit.ToString();
        }

        public void ShowError(string error)
        {
            // The game is stopped and the error logged before any display change, even when
            // txtVersion is missing.
            SingletonMono<WelbeBex_MainGame>.Instance.StopGame();
            LogWriter.Instance.WriteLog(error, string.Empty);

            if (txtVersion != null)
            {
                // SetLoops(-1) repeats the yellow blend forever until OnDestroy kills it.
                txtVersion.DOBlendableColor(Color.yellow, 0.5f).SetLoops(-1);
                txtVersion.text = error;
            }
        }
    }
}
