// Stand-in for FMODUnity's StudioEventEmitter: a component that plays its event (an instance from RuntimeManager)
// on Play() or on the object events named by PlayEvent/StopEvent, and stops it on Stop().
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public enum EmitterGameEvent { None, ObjectStart, ObjectDestroy, ObjectEnable, ObjectDisable }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;
        public bool AllowFadeout = true;
        public bool TriggerOnce = false;

        protected EventInstance instance;
        private bool hasTriggered;

        public void Play()
        {
            if ((TriggerOnce && hasTriggered) || string.IsNullOrEmpty(Event)) return;
            if (!instance.isValid()) instance = RuntimeManager.CreateInstance(Event);
            instance.set3DAttributes(transform.position.To3DAttributes());
            instance.start();
            hasTriggered = true;
        }

        public void Stop()
        {
            if (!instance.isValid()) return;
            instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
            instance.release();
            instance = default;
        }

        private void Handle(EmitterGameEvent e)
        {
            if (PlayEvent == e) Play();
            if (StopEvent == e) Stop();
        }

        private void Start() => Handle(EmitterGameEvent.ObjectStart);
        private void OnEnable() => Handle(EmitterGameEvent.ObjectEnable);
        private void OnDisable() => Handle(EmitterGameEvent.ObjectDisable);
        private void OnDestroy() { Handle(EmitterGameEvent.ObjectDestroy); Stop(); }
    }
}
