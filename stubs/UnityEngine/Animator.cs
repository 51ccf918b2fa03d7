// Stand-in for UnityEngine.Animator: plays and parameters are kept as state. A state or trigger that names one of the clips given
// in scene data plays it on the engine clock and sends its animation events to this object, as Unity does; other states count as finished.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : MonoBehaviour
    {
        [SerializeField] private AnimationClip[] clips;
        private AnimationClip playing;
        private float playingTime;
        private int nextEvent;

        private const string BaseLayerName = "Base Layer";

        private readonly Dictionary<int, string> playedStates = new Dictionary<int, string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        private RuntimeAnimatorController controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller ??= new RuntimeAnimatorController(clips ?? new AnimationClip[0]);
            set => controller = value;
        }
        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        // A name with a layer prefix ("Layer.State") is kept whole; a bare state name goes to the given layer (-1: the first).
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string fullPath = stateName.Contains(".") ? stateName : BaseLayerName + "." + stateName;
            playedStates[layer < 0 ? 0 : layer] = fullPath;
            StartClip(fullPath.Substring(fullPath.IndexOf('.') + 1));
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
            playingTime += Time.deltaTime * speed;
            AnimationEvent[] events = playing.events ?? new AnimationEvent[0];
            while (playing != null && nextEvent < events.Length && events[nextEvent].time <= playingTime)
            {
                AnimationEvent e = events[nextEvent++];
                gameObject.SendMessage(e.functionName, e.Parameter, SendMessageOptions.DontRequireReceiver);
            }
            if (playing != null && playingTime >= playing.length && nextEvent >= events.Length) playing = null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            playedStates.TryGetValue(layerIndex, out string fullPath);
            return new AnimatorStateInfo(fullPath ?? string.Empty);
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            StartClip(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }
    }
}
