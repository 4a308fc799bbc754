/*
 * Describes one shop offer, with a tag, goods id, discount, purchase limit, sale window and a time
 * value, and converts it to and from MarketModel, or copies it. None of the three methods checks
 * for null, so callers must pass a non-null argument.
 */
using System;

public class MarketInfo
{
    public MarketInfo()
    {

    }
    public int id { get; set; }
    public int tag { get; set; }
    public string tagName { get; set; }
    public int cargoId { get; set; }
    /// <summary>
    /// Kept as text on the model: TransformToModel writes disCount.ToString() and GetInfoByModel
    /// reads it back with float.Parse, both in the current culture, so 0.8f becomes "0.8" and then
    /// 0.8f again.
    /// </summary>
    public float disCount { get; set; }
    public int limit { get; set; }
    public DateTime startTime { get; set; }
    public DateTime endTime { get; set; }
    public int time { get; set; }

    public static MarketInfo GetInfoByModel(MarketModel model)
    {
        // Each number is parsed from its text, so a malformed value throws FormatException and no
        // object is returned.
        return new MarketInfo
        {
            id = int.Parse(model.id.ToString()),
            tag = int.Parse(model.tag.ToString()),
            tagName = model.tagName,
            cargoId = int.Parse(model.cargoId.ToString()),
            disCount = float.Parse(model.disCount.ToString()),
            limit = int.Parse(model.limit.ToString()),
            startTime = AlvadexTool.Util.GetDateTime(model.startTime.iso),
            endTime = AlvadexTool.Util.GetDateTime(model.endTime.iso),
            time = int.Parse(model.time.ToString()),
        };
    }

    public static MarketModel TransformToModel(MarketInfo info)
    {
        return new MarketModel
        {
            id = info.id,
            tag = info.tag,
            tagName = info.tagName,
            cargoId = info.cargoId,
            disCount = info.disCount.ToString(),
            limit = info.limit,
            startTime = info.startTime,
            endTime = info.endTime,
            time = info.time,
        };
    }
    public static MarketInfo Copy(MarketInfo info)
    {
        return new MarketInfo
        {
            id = info.id,
            tag = info.tag,
            tagName = info.tagName,
            cargoId = info.cargoId,
            disCount = info.disCount,
            limit = info.limit,
            startTime = info.startTime,
            endTime = info.endTime,
            time = info.time,
        };
    }
}
