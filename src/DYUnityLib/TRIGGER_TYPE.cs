/*
 * Event ids, backed by uint so they cast to EventTriggerManager ids.
 */
namespace DYUnityLib
{
    public enum TRIGGER_TYPE : uint
    {
        TRIGGER_TYPE_GAME_START = 1,
    }
}
