namespace Jalsalio.UI.MVVM.View
{
    /// <summary>Marks a view that rebinds the data contexts of its parts when its view model changes.</summary>
    public interface IDataContextsRebindable
    {
    }
}
