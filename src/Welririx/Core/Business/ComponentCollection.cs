using System.Collections;
using System.Collections.Generic;

namespace Welririx.Core.Business
{
    /// <summary>
    /// A collection of components, itself a component so that it can be created by moniker. It
    /// holds all its rows at once, so there is no page to turn.
    /// </summary>
    public class ComponentCollection : Component, IComponentCollection
    {
        private readonly List<IComponent> m_lstComponents = new List<IComponent>();

        public override IComponentData UnderlyingDataStore
        {
            get { return null; }
        }

        public int Count
        {
            get { return m_lstComponents.Count; }
        }

        public IComponent this[int p_nIndex]
        {
            get { return m_lstComponents[p_nIndex]; }
        }

        public void Add(IComponent p_objComponent)
        {
            m_lstComponents.Add(p_objComponent);
        }

        public void DisableAutoPage()
        {
        }

        public void EnableAutoPage()
        {
        }

        /// <summary>
        /// Saves every component of the collection.
        /// </summary>
        public override Result Update()
        {
            Result result = Result.Success;
            foreach (IComponent objComponent in m_lstComponents)
                result += objComponent.Update();
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return m_lstComponents.GetEnumerator();
        }
    }
}
