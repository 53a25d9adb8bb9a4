/// <summary>
/// One skill type, Learnable, which is zero and so also the default.
/// </summary>
public enum E_SkillType
{
    Learnable
}
