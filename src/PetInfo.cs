/// <summary>
/// Holds a pet's id, star count and six pairs of BuyPart and EqpPart values, and converts it to and
/// from PetModel. GetInfoByModel parses each wrapped number from its text, TranToModel builds a row
/// stamped with the logged-in player's name, and Copy gives an independent duplicate. All three
/// return null for null input.
/// </summary>
public class PetInfo
{
    public PetInfo()
    {

    }
    public int id { get; set; }
    public int Starts { get; set; }

    /// <summary>
    /// Each numbered BuyPart and EqpPart pair maps onto the model fields of the same name, and all
    /// six pairs are handled identically by every method here.
    /// </summary>
    public int BuyPart1 {get;set;}
    public int EqpPart1 {get;set;}
    public int BuyPart2 {get;set;}
    public int EqpPart2 {get;set;}
    public int BuyPart3 {get;set;}
    public int EqpPart3 {get;set;}
    public int BuyPart4 {get;set;}
    public int EqpPart4 {get;set;}
    public int BuyPart5 {get;set;}
    public int EqpPart5 {get;set;}
    public int BuyPart6 {get;set;}
    public int EqpPart6 {get;set;}

    public static PetInfo GetInfoByModel(PetModel model)
    {
        if (model != null)
        {
            // int.Parse on each field's text throws FormatException or OverflowException for a
            // value that is not an int, so a bad row produces no PetInfo.
            return new PetInfo
            {
                id = int.Parse(model.id.ToString()),
                Starts = int.Parse(model.Starts.ToString()),
                BuyPart1 = int.Parse(model.BuyPart1.ToString()),
                EqpPart1 = int.Parse(model.EqpPart1.ToString()),
                BuyPart2 = int.Parse(model.BuyPart2.ToString()),
                EqpPart2 = int.Parse(model.EqpPart2.ToString()),
                BuyPart3 = int.Parse(model.BuyPart3.ToString()),
                EqpPart3 = int.Parse(model.EqpPart3.ToString()),
                BuyPart4 = int.Parse(model.BuyPart4.ToString()),
                EqpPart4 = int.Parse(model.EqpPart4.ToString()),
                BuyPart5 = int.Parse(model.BuyPart5.ToString()),
                EqpPart5 = int.Parse(model.EqpPart5.ToString()),
                BuyPart6 = int.Parse(model.BuyPart6.ToString()),
                EqpPart6 = int.Parse(model.EqpPart6.ToString()),
            };
        }
        return null;
    }

    public static PetModel TranToModel(PetInfo info)
    {
        if (info == null)
        {
            return null;
        }
        // LoginManager.Instance.userInfo must be set, because the row's owner name comes from the
        // logged-in player rather than from info.
        return new PetModel
        {
            id = info.id,
            userName = LoginManager.Instance.userInfo.userName,
            Starts = info.Starts,
            BuyPart1 = info.BuyPart1,
            EqpPart1 = info.EqpPart1,
            BuyPart2 = info.BuyPart2,
            EqpPart2 = info.EqpPart2,
            BuyPart3 = info.BuyPart3,
            EqpPart3 = info.EqpPart3,
            BuyPart4 = info.BuyPart4,
            EqpPart4 = info.EqpPart4,
            BuyPart5 = info.BuyPart5,
            EqpPart5 = info.EqpPart5,
            BuyPart6 = info.BuyPart6,
            EqpPart6 = info.EqpPart6,
        };
    }
    public static PetInfo Copy(PetInfo info)
    {
        if (info == null)
        {
            return null;
        }
        // Fills a fresh instance field by field; every member is an int, so the copy can be
        // changed without touching info.
        PetInfo pi = new PetInfo();
        pi.id = info.id;
        pi.Starts = info.Starts;
        pi.BuyPart1 = info.BuyPart1;
        pi.EqpPart1 = info.EqpPart1;
        pi.BuyPart2 = info.BuyPart2;
        pi.EqpPart2 = info.EqpPart2;
        pi.BuyPart3 = info.BuyPart3;
        pi.EqpPart3 = info.EqpPart3;
        pi.BuyPart4 = info.BuyPart4;
        pi.EqpPart4 = info.EqpPart4;
        pi.BuyPart5 = info.BuyPart5;
        pi.EqpPart5 = info.EqpPart5;
        pi.BuyPart6 = info.BuyPart6;
        pi.EqpPart6 = info.EqpPart6;
        return pi;    
    }
}
