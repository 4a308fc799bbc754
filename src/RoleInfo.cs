/// <summary>
/// Holds a role's id, name, level and grade, read from a RoleModel row, where a null row gives
/// null, and duplicated by Copy.
/// </summary>
public class RoleInfo
{
    public RoleInfo()
    {

    }
    public int id { get; set; }
    public string roleName { get; set; }
    public int level { get; set; }
    public int grade { get; set; }
    public static RoleInfo GetInfoByModel(RoleModel model)
    {
        if (model != null)
        {
            return new RoleInfo
            {
                id = int.Parse(model.id.ToString()),
                roleName = model.roleName,
                level = int.Parse(model.level.ToString()),
                grade = int.Parse(model.grade.ToString()),
            };
        }
        return null;
    }

    /// <summary>
    /// Unlike GetInfoByModel, Copy does not check for null, so info must be non-null.
    /// </summary>
    public static RoleInfo Copy(RoleInfo info)
    {
        return new RoleInfo
        {
            id = info.id,
            roleName = info.roleName,
            level = info.level,
            grade = info.grade,
        };
    }
}
