 
/// <summary>
/// Static settings read across the program: server base URL, named result codes, the log switch,
/// game id and bet cap.
/// </summary>
public class Config{

	public static string URL = "http://api-host.example/";

	public const int CODE_SUCCESS = 0;

	public const int CODE_Remote_login = -1;

	public const int CODE_Token_Error = -2;

	public const int CODE_WWW_Error = -100;

	public static bool EnableLog = true;

    public static int GameId = 1;

    public static int MaxBet = 500;
}
