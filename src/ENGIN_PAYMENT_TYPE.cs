/// <summary>
/// Payment channel; the name is sent to TalkingData.
/// </summary>
public enum ENGIN_PAYMENT_TYPE
{
    MG,
    Android,
}
