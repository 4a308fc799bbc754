/// <summary>
/// Names of the pet config tables and columns, and the locked pet's sprite.
/// </summary>
public static class Data
{
    /// <summary>
    /// Each value is the same text as its constant's name. Renaming a constant leaves its string
    /// unchanged, so the two can drift apart.
    /// </summary>
    public const string Describe = "Describe";

    public const string Grade = "Grade";

    public const string Part1 = "Part1";

    public const string Part2 = "Part2";

    public const string Part3 = "Part3";

    public const string Part4 = "Part4";

    public const string Part5 = "Part5";

    public const string Part6 = "Part6";

    public const string PetLockBg = "PetLockBg";

    public const string PetSkill_Base = "PetSkill_Base";

    public const string PetSkill_ID = "PetSkill_ID";

    public const string Pet_Project = "Pet_Project";

    public const string Skill_Name = "Skill_Name";

    public const string Source = "Source";

    /// <summary>
    /// skillParam1 and skillParam2 start in lower case, unlike the other names, and their values
    /// keep that case.
    /// </summary>
    public const string skillParam1 = "skillParam1";

    public const string skillParam2 = "skillParam2";
}
