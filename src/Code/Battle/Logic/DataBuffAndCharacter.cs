/*
 * Pairs a buff ID string with a battle character in one serializable object, with both fields set
 * by the constructor.
 */
using UnityEngine;
using System;

namespace ObdeVo.Battle
{
    [Serializable]
    public class DataBuffAndCharacter
    {
        public string BuffId;
        public BattleCharacter Character;

        public DataBuffAndCharacter(string buffId, BattleCharacter character)
        {
            BuffId = buffId;
            Character = character;
        }
    }
}
