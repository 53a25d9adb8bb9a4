/*
 * Defines an opinion-list asset and the entries it holds. DataCharacterOpinions fills its list in
 * the constructor with fourteen fixed target names, each starting at 0. DataCharacterOpinion pairs
 * one target name with a value that the Value setter keeps within [-100, 100].
 */
using System.Collections.Generic;
using UnityEngine;

public class DataCharacterOpinions : ScriptableObject
{
    public List<DataCharacterOpinion> Opinions;
    public DataCharacterOpinions()
    {
        Opinions = new List<DataCharacterOpinion>
        {
            new DataCharacterOpinion("Angelico", 0),
            new DataCharacterOpinion("Blodeuwedd", 0),
            new DataCharacterOpinion("Cisse", 0),
            new DataCharacterOpinion("Eirik", 0),
            new DataCharacterOpinion("Eustache", 0),
            new DataCharacterOpinion("Gudrun", 0),
            new DataCharacterOpinion("Kari", 0),
            new DataCharacterOpinion("Knut", 0),
            new DataCharacterOpinion("Moira", 0),
            new DataCharacterOpinion("Parvaneh", 0),
            new DataCharacterOpinion("Shanaw", 0),
            new DataCharacterOpinion("Solveig", 0),
            new DataCharacterOpinion("LadyTomoe", 0),
            new DataCharacterOpinion("Yaghoub", 0)};
    }
}

[System.Serializable]
public class DataCharacterOpinion
{
    [SerializeField]
    protected string _targetCharacterName;

    [SerializeField]
    protected float _value;

    public static float __DefaultValue { get { return 0f; } }
    public const float __MIN_OPINION_VALUE = -100f;
    public const float __MAX_OPINION_VALUE = 100f;

    /// <summary>
    /// Copies the name and the raw value straight into the fields, so neither constructor applies
    /// the clamp that the Value setter does.
    /// </summary>
    public DataCharacterOpinion(DataCharacterOpinion original)
    {
		_value = original._value;
		_targetCharacterName = original._TargetCharacterName;
	}

	public DataCharacterOpinion(string name, float value)
    {
        _value = value;
        _targetCharacterName = name;
    }

    public string _TargetCharacterName { get { return _targetCharacterName; } }

    /// <summary>
    /// Example: assigning 150 stores 100, assigning -250 stores -100, and 42 is stored unchanged.
    /// </summary>
    public float Value { get { return _value; } set { _value = Mathf.Clamp(value, __MIN_OPINION_VALUE, __MAX_OPINION_VALUE); } }
}
