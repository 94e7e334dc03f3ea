namespace Welririx.Core.Business
{
    /// <summary>
    /// The store of one component: its row's columns, and their load and save.
    /// </summary>
    public interface IComponentData
    {
        object this[string p_sColumn] { get; set; }
        bool IsLoaded { get; }
        Result Load();
        Result Insert();
        Result Update();
        Result Delete();
    }
}
