// Stand-in for the Unity engine: Animator and its state info, controllers, Animation and ParticleSystem as plain holders.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // No state machine: the current state is the one last given to Play or CrossFade; parameters are held as set.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        AnimatorStateInfo _state;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized => runtimeAnimatorController != null && gameObject.activeInHierarchy;
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            uint h = 2166136261u;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619u;
            return (int)h;
        }

        /// <summary>
        /// The trigger stays set until ResetTrigger, because nothing consumes it; Unity clears it
        /// when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { _params[name] = true; }
        public void ResetTrigger(string name) { _params.Remove(name); }
        public void SetBool(string name, bool value) { _params[name] = value; }
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) { _params[name] = value; }
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) { _params[name] = value; }
        public int GetInteger(string name) => _params.TryGetValue(name, out var v) && v is int i ? i : 0;

        public void Play(int stateNameHash) { Play(stateNameHash, 0, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { _state = new AnimatorStateInfo { shortNameHash = stateNameHash, fullPathHash = stateNameHash, normalizedTime = normalizedTime }; }
        public void Play(string stateName) { Play(StringToHash(stateName)); }
        /// <summary>
        /// This switches at once with no blend, so IsInTransition stays false.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(StringToHash(stateName)); }
        /// <summary>
        /// normalizedTime stays at the value Play gave it; in Unity it grows as the state plays.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;
        public bool IsInTransition(int layerIndex) => false;
    }

    public class Animation : Behaviour { }

    // Plays from creation (play on awake) until Stop.
    public class ParticleSystem : Component
    {
        bool _stopped;
        public bool isPlaying => !_stopped;
        public bool isStopped => _stopped;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) ps._stopped = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var ps in Systems(withChildren)) ps._stopped = true; }
        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
