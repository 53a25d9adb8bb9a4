/*
 * Holds a conditional factor: it compares an info value with a fixed threshold using a TPHelpers
 * comparison and returns one multiplier when the comparison holds and another when it does not.
 * StrategyAction multiplies these factors together to build its weights.
 */
namespace ObdeVo.Battle
{
    public class WeightModifier
    {
        protected string _key;
        protected float _value;
        protected float _multiplierTrue, _multiplierFalse;
        protected TPHelpers.E_GenericComparison _conditionType;

        public WeightModifier(string key, TPHelpers.E_GenericComparison conditionType, float value, float multiplierTrue, float multiplierFalse)
        {
            _key = key;
            _conditionType = conditionType;
            _value = value;
            _multiplierTrue = multiplierTrue;
            _multiplierFalse = multiplierFalse;
        }

        /// <summary>
        /// StrategyAction looks up the info value under this key and skips the modifier if the key
        /// is absent.
        /// </summary>
        public string _Key
        {
            get
            {
                return _key;
            }
        }

        public float GetMultiplier(float value)
        {
            // The value passed in is the one already divided by the character count in
            // StrategyAction.GetWeightMultiplier.
            return TPHelpers.GenericComparison(value, _value, _conditionType) ? _multiplierTrue : _multiplierFalse;
        }
    }
} // namespace ObdeVo.Battle
