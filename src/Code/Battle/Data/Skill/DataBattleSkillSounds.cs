/*
 * Holds a skill's sounds; the hit-sound getter asks the clip table for its _RandomClip on every
 * read rather than keeping one pick.
 */
using UnityEngine;
using System;

namespace ObdeVo.Battle
{
    [Serializable]
    public class DataBattleSkillSounds
    {
        [SerializeField]
        private AudioClip _skillUseClip;

        [SerializeField]
        private DataAudioClipTable _attackHitClips;

        public AudioClip _SkillUseClip { get { return _skillUseClip; } }

        public AudioClip _AttackHitClip { get { return _attackHitClips._RandomClip; } }
    }
}
