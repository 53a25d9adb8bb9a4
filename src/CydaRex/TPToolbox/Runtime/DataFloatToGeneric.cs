/*
 * Serializable pair linking a float threshold to a value of any type V, for inspector-edited
 * lists.
 */
using System;
using UnityEngine;



namespace CydaRex
{
    [Serializable]
    public class DataFloatToGeneric<V>
    {
        /// <summary>
        /// Data serialized under the field name Key is loaded into Threshold.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs( "Key" )]
        public float Threshold;
        public V Value;
    }
}
