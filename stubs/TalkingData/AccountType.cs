// Stand-in for the TalkingData Game Analytics account kinds.
public enum AccountType
{
    ANONYMOUS,
    REGISTERED
}
