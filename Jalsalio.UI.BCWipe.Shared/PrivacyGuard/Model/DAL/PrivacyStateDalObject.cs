using System.Collections.Generic;
using System.Linq;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL
{
    /// <summary>The privacy engine's document: categories of groups of elements.</summary>
    public class PrivacyStateDalObject : BCWipeFamilyJsonDalObject
    {
        public List<CategoryDalObject> Categories { get; set; } = new List<CategoryDalObject>();

        [JsonIgnore]
        public IEnumerable<ElementDalObject> Elements => Categories.SelectMany(category => category.Groups).SelectMany(group => group.Elements);
    }

    public class CategoryDalObject : BCWipeFamilyJsonDalObject
    {
        public string Name { get; set; }

        public List<GroupDalObject> Groups { get; set; } = new List<GroupDalObject>();
    }

    public class GroupDalObject : BCWipeFamilyJsonDalObject
    {
        public string Name { get; set; }

        public string LinkUrl { get; set; }

        public List<ElementDalObject> Elements { get; set; } = new List<ElementDalObject>();
    }

    public enum ElementKind
    {
        Boolean,
        MutuallyExclusive
    }

    /// <summary>
    /// A privacy setting. A boolean one's values are "true" and "false"; a mutually exclusive one's are the ids of
    /// its options. Each has its current value and those of the recommended and the full-privacy presets.
    /// </summary>
    public class ElementDalObject : BCWipeFamilyJsonDalObject
    {
        public string Name { get; set; }

        public string LinkUrl { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ElementKind Kind { get; set; }

        public string Value { get; set; }

        public string Recommended { get; set; }

        public string FullPrivacy { get; set; }

        public List<OptionDalObject> Options { get; set; } = new List<OptionDalObject>();

        public List<ActionDalObject> Actions { get; set; } = new List<ActionDalObject>();
    }

    public class OptionDalObject : BCWipeFamilyJsonDalObject
    {
        public string Text { get; set; }
    }

    public class ActionDalObject
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ActionType Type { get; set; }

        public string Text { get; set; }
    }
}
