// Stand-in for the TalkingData Game Analytics account API (nothing is sent): records each call it is given.
public class TDGAAccount
{
    private readonly string accountId;

    private TDGAAccount(string accountId)
    {
        this.accountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Record("TDGAAccount.SetAccount", accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type)
    {
        TalkingDataGA.Record("TDGAAccount.SetAccountType", accountId, type);
    }

    public void SetAccountName(string accountName)
    {
        TalkingDataGA.Record("TDGAAccount.SetAccountName", accountId, accountName);
    }

    public void SetLevel(int level)
    {
        TalkingDataGA.Record("TDGAAccount.SetLevel", accountId, level);
    }
}
