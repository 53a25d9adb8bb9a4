// Stand-in for SpriterDotNet (SpriterDotNet, SpriterDotNetUnity): a renderer that draws nothing; its animator
// plays animations by name on the player loop and reports each one finished after its length.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SpriterDotNet
{
    public class SpriterAnimation
    {
        public int Id;
        public string Name;
        public float Length; // milliseconds, as in Spriter data
    }

    public class Animator<TSprite, TSound>
    {
        readonly Dictionary<string, SpriterAnimation> _animations = new Dictionary<string, SpriterAnimation>();
        float _time;
        internal float animationLength = 1000f;

        public event Action<string> AnimationFinished;
        public SpriterAnimation CurrentAnimation { get; private set; }
        public float Speed { get; set; } = 1f;
        public float Progress => CurrentAnimation == null || CurrentAnimation.Length <= 0f ? 0f : _time / CurrentAnimation.Length;

        public void Play(string name)
        {
            if (!_animations.TryGetValue(name, out SpriterAnimation animation))
                _animations[name] = animation = new SpriterAnimation { Id = _animations.Count, Name = name, Length = animationLength };
            CurrentAnimation = animation;
            _time = 0f;
        }

        // Advances by deltaTime milliseconds; an animation that reaches its end reports it and starts over.
        internal void Step(float deltaTime)
        {
            if (CurrentAnimation == null)
                return;
            _time += deltaTime * Speed;
            if (_time < CurrentAnimation.Length)
                return;
            _time = CurrentAnimation.Length > 0f ? _time % CurrentAnimation.Length : 0f;
            AnimationFinished?.Invoke(CurrentAnimation.Name);
        }
    }
}

namespace SpriterDotNetUnity
{
    public class UnityAnimator : SpriterDotNet.Animator<Sprite, AudioClip> { }

    public class SpriterDotNetBehaviour : MonoBehaviour
    {
        public Color Color = Color.white;
        public string SortingLayer = "Default";
        public int SortingOrder;
        // Length given to every animation (ms): stands for the lengths held in the Spriter data.
        public float AnimationLength = 1000f;

        UnityAnimator _animator;
        public UnityAnimator Animator => _animator ??= new UnityAnimator { animationLength = AnimationLength };

        void Update()
        {
            Animator.Step(Time.deltaTime * 1000f);
        }
    }
}
