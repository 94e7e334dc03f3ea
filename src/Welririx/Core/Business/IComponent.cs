namespace Welririx.Core.Business
{
    /// <summary>
    /// A business component: a stored row under its primary key.
    /// </summary>
    public interface IComponent
    {
        int PrimaryKey { get; set; }
        bool IsLoaded { get; }
        Result LoadByKey();
        object GetProperty(string p_sPropertyName);
        Result Add();
        Result Update();
        Result Delete();
    }
}
