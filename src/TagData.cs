/*
 * Loads tag definitions from the MusicalTags config into a lazily created singleton dictionary
 * keyed by tag id. Each row becomes a TagInfo whose TagType is matched against an instrument's
 * hole shape when equipping. Its InstAdditionType and TagValue decide which bonus the tag adds and
 * by how much.
 */
using DevelopEngine;
using LitJson;
using System.Collections.Generic;
public class TagDataControlller {

    private static TagDataControlller _instance;
    private const string TagConName = "MusicalTags";
    public static TagDataControlller Instance {
        get {
            if (_instance == null) {
                _instance = new TagDataControlller();
            }
            return _instance;
        }
    }
    private Dictionary<int, TagInfo> _tagInfos;
    public Dictionary<int, TagInfo> TagInfos {
        get {
            if (_tagInfos == null) {
                InitTagInfos();
                return _tagInfos;
            }
            return _tagInfos;
        }
    }

    /// <summary>
    /// Built on the first access of TagInfos and not reloaded; a non-numeric key or cell makes
    /// int.Parse or float.Parse throw.
    /// </summary>
    private void InitTagInfos() {
        _tagInfos = new Dictionary<int, TagInfo>();
        var jsonData = ConfigPool.Instance.GetConfigByName(TagConName);
        foreach (var key in jsonData.Keys) {
            var id = int.Parse(key);
            var tagType = (TagType)int.Parse(ConfigPool.Instance.GetConfigValue(TagConName, id.ToString(), "TagsGrade").ToString());
            var insAdditionType = (InstAdditionType)int.Parse(ConfigPool.Instance.GetConfigValue(TagConName, id.ToString(), "TagsType1").ToString());
            var tagValue = float.Parse(ConfigPool.Instance.GetConfigValue(TagConName, id.ToString(), "TagsValue").ToString());
            var tagInfo = new TagInfo();
            tagInfo.Id = id;
            tagInfo.TagType = tagType;
            tagInfo.InstAdditionType = insAdditionType;
            tagInfo.TagValue = tagValue;
            _tagInfos.Add(tagInfo.Id, tagInfo);
        }
    }
}

public class TagInfo {
    public int Id { get; set; }

    public TagType TagType { get; set; }

    public InstAdditionType InstAdditionType { get; set; }

    public float TagValue { get; set; }
}
