// Stand-in for UnityEngine.Animator: bools are kept as state. A state or trigger that names one of the clips given
// in scene data plays it on the engine clock and sends its animation events to this object, as Unity does; other states count as finished.
// The default state that scene data names plays each time the animator is enabled, as Unity's controller starts there, and a bool set
// plays the clip named "<bool>=<true|false>", the state that Unity's controller moves to on that condition.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : MonoBehaviour
    {
        [SerializeField] private AnimationClip[] clips;
        [SerializeField] private string defaultState;
        private AnimationClip playing;
        private float playingTime;
        private int nextEvent;

        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        private RuntimeAnimatorController controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller ??= new RuntimeAnimatorController(clips ?? new AnimationClip[0]);
            set => controller = value;
        }

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(defaultState)) Play(defaultState);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        // A name with a layer prefix ("Layer.State") names the state after the dot; a state with no clip counts as finished.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            playing = null;
            StartClip(stateName.Substring(stateName.IndexOf('.') + 1));
        }

        private void StartClip(string name)
        {
            AnimationClip clip = System.Array.Find(runtimeAnimatorController.animationClips, c => c.name == name);
            if (clip == null) return;
            playing = clip;
            playingTime = 0f;
            nextEvent = 0;
        }

        private void Update()
        {
            if (playing == null) return;
            AnimationClip clip = playing;
            playingTime += Time.deltaTime;
            AnimationEvent[] events = clip.events ?? new AnimationEvent[0];
            while (playing == clip && nextEvent < events.Length && events[nextEvent].time <= playingTime)
            {
                AnimationEvent e = events[nextEvent++];
                gameObject.SendMessage(e.functionName, e.Parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(playing == null || playing.length <= 0f ? 1f : playingTime / playing.length);
        }

        public void SetTrigger(string name)
        {
            StartClip(name);
        }

        public void ResetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            StartClip(name + "=" + (value ? "true" : "false"));
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetInteger(string name, int value)
        {
        }
    }
}
