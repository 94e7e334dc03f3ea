using Welririx.Core.Generic.Security;

namespace Welririx.Core.Business
{
    /// <summary>
    /// Base of the business components: the user they work for, their store, and the database
    /// transaction they save in.
    /// </summary>
    public abstract class Component : IComponent
    {
        #region "Private Variables"

        private UserInfo m_objUserInfo;
        private int m_nPrimaryKey = NullDefault.IntDefault;
        private bool m_bProcessCollectionsRecursively = NullDefault.BoolDefault;

        #endregion

        #region "Public Members"

        public UserInfo UserInfo
        {
            get { return m_objUserInfo; }
            set { m_objUserInfo = value; }
        }

        /// <summary>
        /// The component's store; null for a component that stores nothing.
        /// </summary>
        public abstract IComponentData UnderlyingDataStore { get; }

        public int PrimaryKey
        {
            get { return m_nPrimaryKey; }
            set { m_nPrimaryKey = value; }
        }

        /// <summary>
        /// When set, Add and Update also save the component's child collections.
        /// </summary>
        public bool ProcessCollectionsRecursively
        {
            get { return m_bProcessCollectionsRecursively; }
            set { m_bProcessCollectionsRecursively = value; }
        }

        public bool IsLoaded
        {
            get { return UnderlyingDataStore != null && UnderlyingDataStore.IsLoaded; }
        }

        public virtual Result LoadByKey()
        {
            return UnderlyingDataStore.Load();
        }

        public virtual object GetProperty(string p_sPropertyName)
        {
            return UnderlyingDataStore[p_sPropertyName];
        }

        public virtual Result Add()
        {
            Result result = UnderlyingDataStore.Insert();
            if (result.IsSuccess && m_bProcessCollectionsRecursively)
                result += SaveCollections();
            return result;
        }

        public virtual Result Update()
        {
            Result result = UnderlyingDataStore.Update();
            if (result.IsSuccess && m_bProcessCollectionsRecursively)
                result += SaveCollections();
            return result;
        }

        public virtual Result Delete()
        {
            return UnderlyingDataStore.Delete();
        }

        public Result BeginTransaction(string p_sToken)
        {
            return UserInfo.GetProvider().BeginTransaction(p_sToken);
        }

        public Result CommitTransaction(string p_sToken)
        {
            return UserInfo.GetProvider().EndTransaction(p_sToken, true);
        }

        public Result RollBackTransaction(string p_sToken)
        {
            return UserInfo.GetProvider().EndTransaction(p_sToken, false);
        }

        #endregion

        /// <summary>
        /// Saves the child collections; a component with children overrides it.
        /// </summary>
        protected virtual Result SaveCollections()
        {
            Result result = Result.Success;
            return result;
        }
    }
}
