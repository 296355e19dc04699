// Stand-in for FMODUnity's StudioEventEmitter: a component that plays its event (an instance from RuntimeManager) on Play().
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string eventPath = "";

        private EventInstance sound;

        public void Play()
        {
            if (string.IsNullOrEmpty(eventPath)) return;
            if (!sound.isValid()) sound = RuntimeManager.CreateInstance(eventPath);
            sound.set3DAttributes(transform.position.To3DAttributes());
            sound.start();
        }
    }
}
