/// <summary>
/// Pet animation played in battle.
/// </summary>
public enum PetAnimationType
{
    SkillAction,
}
