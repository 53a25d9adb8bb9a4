/// <summary>
/// Trait categories; None is zero, so an unset trait type defaults to it.
/// </summary>
public enum E_TraitType
{
    None,
    Wounds,
    Diseases,
    Dehydration,
    Fight
}
