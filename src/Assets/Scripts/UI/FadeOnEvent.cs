/*
 * Fades a RawImage's alpha along an animation curve, started either by a listener event or by
 * Trigger with a completion callback. Triggered rewinds the timer and applies the start of the
 * curve. Update then advances the timer each frame until it passes timeToRun, runs the callback
 * and, by default, deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FadeOnEvent : MonoBehaviour
{
        private float timer;
        public float timeToRun;
        public AnimationCurve fadeCurve;
        private RawImage rawImage;
        private Button btn;
        public ListenerName trigger;
        public delegate void DoOnCompleteDelegate();
        public DoOnCompleteDelegate doOnComplete;
        public bool disableOnComplete = true;
        private bool idle = true;
        // Start is called before the first frame update
        void Awake()
        {
            rawImage = GetComponent<RawImage>();
            // Starts past the end of the fade, so no fade is in progress before the first trigger.
            timer = timeToRun + 1;
        }

        private void Start()
        {
                ApplicationManager.instance.listenerManager.StartListening(trigger, Triggered);
        }

        private void OnEnable()
        {
            // Re-enabling the object cancels a fade that was cut off by deactivation.
            idle = true; 
        }

        public void Trigger(DoOnCompleteDelegate callback)
        {
            doOnComplete = callback;
            Triggered();
        }

        private void Triggered()
        {
                idle = false;
                timer = 0;
                SetColor();
        }

        private void SetColor()
        {
                Color c = rawImage.color;
                // The curve's time axis is in seconds since the trigger.
                c.a = fadeCurve.Evaluate(timer);
                rawImage.color = c;
        }

        // Update is called once per frame
        void Update()
        {
                if (!idle)
                {

                        // Keeps advancing while the timer is at or under timeToRun; e.g. with
                        // timeToRun 1, a frame at 0.98 evaluates the curve at about 1.01, and the
                        // next frame completes.
                        if (timer <= timeToRun)
                        {
                                timer += Time.deltaTime;

                                SetColor();
                        }
                        else
                        {
                                idle = true;
                                // The callback is not cleared after it runs, so a later fade
                                // started by the event calls it again.
                                if (doOnComplete != null)
                                {
                                    doOnComplete();
                                }
                                if(disableOnComplete)
                                    gameObject.SetActive(false);
                        }
                  }
        }
}
