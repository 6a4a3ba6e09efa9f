namespace Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL
{
    /// <summary>Base of the objects that the family's engines hand over as JSON.</summary>
    public abstract class BCWipeFamilyJsonDalObject
    {
        public string Id { get; set; }
    }
}
