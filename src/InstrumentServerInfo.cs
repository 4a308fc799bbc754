/// <summary>
/// Holds one instrument's level, reputation and six hole values, and maps it to and from
/// InstrumentModel. GetInfoByModel parses each wrapped number from its text, TranToModel builds a
/// row stamped with the logged-in player's name, and Copy gives an independent duplicate. All three
/// return null for null input.
/// </summary>
public class InstrumentServerInfo
{
    public int Id {get;set;}
    public int Level {get;set;}
    /// <summary>
    /// Named CurReputation on the model row; GetInfoByModel and TranToModel map between the two
    /// names.
    /// </summary>
    public int CurReputationValue {get;set;}
    /// <summary>
    /// The six HoleForm slots map one-to-one onto the model fields of the same name and are handled
    /// the same way by all three methods.
    /// </summary>
    public int HoleForm1 {get;set;}
    public int HoleForm2 {get;set;}
    public int HoleForm3 {get;set;}
    public int HoleForm4 {get;set;}
    public int HoleForm5 {get;set;}
    public int HoleForm6 {get;set;}
    public static InstrumentServerInfo GetInfoByModel(InstrumentModel model)
    {
        if (model != null)
        {
            // int.Parse throws FormatException or OverflowException if any field's text is not an
            // int, so a bad row yields no object.
            return new InstrumentServerInfo
            {
                Id = int.Parse(model.id.ToString()),
                Level = int.Parse(model.Level.ToString()),
                CurReputationValue = int.Parse(model.CurReputation.ToString()),
                HoleForm1 = int.Parse(model.HoleForm1.ToString()),
                HoleForm2 = int.Parse(model.HoleForm2.ToString()),
                HoleForm3 = int.Parse(model.HoleForm3.ToString()),
                HoleForm4 = int.Parse(model.HoleForm4.ToString()),
                HoleForm5 = int.Parse(model.HoleForm5.ToString()),
                HoleForm6 = int.Parse(model.HoleForm6.ToString()),

            };
        }
        return null;
    }

    public static InstrumentModel TranToModel(InstrumentServerInfo info)
    {
        if (info == null)
        {
            return null;
        }
        // Requires LoginManager.Instance.userInfo to be set, because userName comes from the
        // logged-in player rather than from info.
        return new InstrumentModel
        {
            id = info.Id,
            userName = LoginManager.Instance.userInfo.userName,
            Level = info.Level,
            CurReputation = info.CurReputationValue,
            HoleForm1 = info.HoleForm1,
            HoleForm2 = info.HoleForm2,
            HoleForm3 = info.HoleForm3,
            HoleForm4 = info.HoleForm4,
            HoleForm5 = info.HoleForm5,
            HoleForm6 = info.HoleForm6,
        };
    }

    public static InstrumentServerInfo Copy(InstrumentServerInfo info)
    {
        if (info == null)
        {
            return null;
        }
        return new InstrumentServerInfo
        {
            Id = info.Id,
            Level = info.Level,
            CurReputationValue = info.CurReputationValue,
            HoleForm1 = info.HoleForm1,
            HoleForm2 = info.HoleForm2,
            HoleForm3 = info.HoleForm3,
            HoleForm4 = info.HoleForm4,
            HoleForm5 = info.HoleForm5,
            HoleForm6 = info.HoleForm6,
        };
    }
}
