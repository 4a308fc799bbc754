/*
 * Converts shop items between CommodityModel and CommodityInfo in both directions. Int fields are
 * parsed from text on the way in and assigned directly on the way out.
 */
using UnityEngine;

public class CommodityInfo
{

    public CommodityInfo()
    { }
    public int cargoId { get; set; }
    public int propId { get; set; }
    public int amount { get; set; }
    public int moreIn { get; set; }
    public int currency { get; set; }
    public int cost { get; set; }
    public string propName { get; set; }
    public string text { get; set; }
    public string privilege { get; set; }

    /// <summary>
    /// There is no null check, so a null model throws, and every numeric field must parse as an
    /// Int32.
    /// </summary>
    public static CommodityInfo GetInfoByModel(CommodityModel model)
    {
        // Both methods cover the same nine fields, so a field added to one must also be added to
        // the other for a round trip to keep it.
        return new CommodityInfo()
        {
            cargoId = int.Parse(model.cargoId.ToString()),
            propId = int.Parse(model.propId.ToString()),
            amount = int.Parse(model.amount.ToString()),
            moreIn = int.Parse(model.moreIn.ToString()),
            currency = int.Parse(model.currency.ToString()),
            cost = int.Parse(model.cost.ToString()),
            propName = model.propName,
            text = model.text,
            privilege = model.privilege
        };
    }

	/// <summary>
	/// Copies all nine fields back into a new model. info must not be null.
	/// </summary>
	public static CommodityModel TransformToModel(CommodityInfo info) {
	
		return new CommodityModel () {
			cargoId = info.cargoId,
			propId = info.propId,
			amount = info.amount,
			moreIn = info.moreIn ,
			currency = info.currency,
			cost = info.cost,
			propName = info.propName,
			text = info.text,
			privilege = info.privilege
		};
	}
}
