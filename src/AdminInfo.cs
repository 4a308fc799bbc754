/*
 * Copies an AdminModel into an AdminInfo, parsing type and status to int and copying the account
 * and password strings as they are. Null in gives null out.
 */
using UnityEngine;
using AlvadexTool;

public class AdminInfo
{

    public AdminInfo()
    { }
    public int type { get; set; }
    public int status { get; set; }
    public string account { get; set; }
    public string password { get; set; }

    public static AdminInfo GetInfoByModel(AdminModel model)
    {
        if (model != null)
        {
            // type and status pass through ToString and int.Parse, so non-integer values throw.
            return new AdminInfo()
            {
                type = int.Parse(model.type.ToString()),
                status = int.Parse(model.status.ToString()),
                account = model.account,
                password = model.password
            };
        }
        return null;
    }
}
