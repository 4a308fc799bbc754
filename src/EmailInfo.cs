/*
 * A mail template with up to five id/amount attachment pairs, converted from an EmailModel2 and
 * back. EmailUserInfo.GetEmailUserInfobyEmailInfo copies it into a per-user mail. Its members are
 * public fields, not properties.
 */
using UnityEngine;
using AlvadexTool;
using System;

public class EmailInfo {

    /// <summary>
    /// The server object id. It is read from the model but not written back by TransformToModel.
    /// </summary>
    public string objectId;    
    public string title;
    public string addresser;
    
    /// <summary>
    /// Both are parsed to int from the model and copied back unchanged.
    /// </summary>
    public int sendCondition;
    public int specialIndex;

    public DateTime endDate;
    public DateTime sendDate;

    public string content;

    /// <summary>
    /// Five fixed attachment slots, each an item id with its amount. Every slot is parsed with
    /// int.Parse, so each must hold integer text even when the slot is not used.
    /// </summary>
    public int id1;
    public int amount1;
    public int id2;
    public int amount2;
    public int id3;
    public int amount3;
    public int id4;
    public int amount4;
    public int id5;
    public int amount5;

    public EmailInfo()
    { }

    /// <summary>
    /// A null model gives null. endDate and sendDate must both be present, because their iso values
    /// are read without checks.
    /// </summary>
    public static EmailInfo GetInfoByModel(EmailModel2 model)
    {
        if (model != null)
        {
            return new EmailInfo()
            {
                objectId = model.objectId,
                
                endDate = AlvadexTool.Util.GetDateTime(model.endDate.iso),
                sendDate = AlvadexTool.Util.GetDateTime(model.sendDate.iso),
                title = model.title,
                addresser = model.addresser,          
                content = model.content,
                id1 = int.Parse(model.id1.ToString()),
                amount1 = int.Parse(model.amount1.ToString()),
                id2 = int.Parse(model.id2.ToString()),
                amount2 = int.Parse(model.amount2.ToString()),
                id3 = int.Parse(model.id3.ToString()),
                amount3 = int.Parse(model.amount3.ToString()),
                id4 = int.Parse(model.id4.ToString()),
                amount4 = int.Parse(model.amount4.ToString()),
                id5 = int.Parse(model.id5.ToString()),
                amount5 = int.Parse(model.amount5.ToString()),
                
                sendCondition = int.Parse(model.sendCondition.ToString()),  
                specialIndex = int.Parse(model.specialIndex.ToString())             
            };
        }
        return null;
    }

    /// <summary>
    /// Builds a model from every field except objectId, so the result carries no server identity.
    /// info must not be null.
    /// </summary>
    public static EmailModel2 TransformToModel(EmailInfo info)
    {
        return new EmailModel2()
        {
            title = info.title,
            addresser = info.addresser,
            sendCondition = info.sendCondition,
            specialIndex = info.specialIndex,
            endDate = info.endDate,
            sendDate = info.sendDate,
            content = info.content,
            id1 = info.id1,
            amount1 = info.amount1,
            id2 = info.id2,
            amount2 = info.amount2,
            id3 = info.id3,
            amount3 = info.amount3,
            id4 = info.id4,
            amount4 = info.amount4,
            id5 = info.id5,
            amount5 = info.amount5
        };
    }
}
